/*
 * A touch target that, once touched, asks the scene's SwipeFinder to call its ReceiveSwipe when
 * that finger's swipe ends. The finder is found in the scene on first use and then cached.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.TouchInteraction
{
    public abstract class SwipeReceiver : TouchInteractable
    {
        protected SwipeFinder _swipeFinder;
        protected SwipeFinder swipeFinder
        {
            get
            {
                if(this._swipeFinder == null)
                {
                    this._swipeFinder = GameObject.FindObjectOfType<SwipeFinder>();
                }
                return this._swipeFinder;
            }
        }

        public override void RegisterTouch(int fingerId)
        {
            base.RegisterTouch(fingerId);
            this.swipeFinder.FindSwipe(fingerId, this); // Find a swipe which will notify this receiver when it concludes.
        }
        
        public abstract void ReceiveSwipe(Swipe swipe);
    }
}
