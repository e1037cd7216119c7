/*
 * Handles touches on the store screen while the base class is not sleeping. For each touch that
 * has just begun, it converts the screen position to world space with the main camera and tests
 * that point.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap.Store
{
    public class TouchFinder : MITETOR.Unity.SushiSlap.TouchInteraction.TouchFinder
    {
        protected override void RegisterTouches()
        {
            foreach(Touch touch in Input.touches)
            {
                if(touch.phase == TouchPhase.Began)
                {
                    Vector2 actualTouch = Camera.main.ScreenToWorldPoint(touch.position);
                    // A zero direction turns the raycast into a test of the single point under the
                    // finger.
                    RaycastHit2D hit = Physics2D.Raycast(new Vector2(actualTouch.x, actualTouch.y), Vector2.zero);
                    if(hit)
                    {
                        if(hit.collider.gameObject.GetComponent<TouchInteractable>() != null)
                        {
                            hit.collider.gameObject.GetComponent<TouchInteractable>().RegisterTouch(touch.fingerId);
                        }
                    }
                }
            }
        }
    }

}
