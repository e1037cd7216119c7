using MITETOR.Unity.SushiSlap.TouchInteraction;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Breakdown {
	/// <summary>
	/// TouchFinder that raycasts newly began touches and passes them to the touched TouchInteractable.
	/// </summary>
	public class TouchFinder : TouchInteraction.TouchFinder {

		/// <summary>
		/// Calls RegisterTouch on the TouchInteractable under each touch that has just begun
		/// </summary>
		protected override void RegisterTouches () {
			foreach(Touch touch in Input.touches) {
				if(touch.phase == TouchPhase.Began) {
					Vector3 worldPos = Camera.main.ScreenToWorldPoint(touch.position);
					var worldPos2d = new Vector2(worldPos.x, worldPos.y);
					RaycastHit2D hit = Physics2D.Raycast(worldPos2d, Vector2.zero);
					if(hit && hit.collider.gameObject.GetComponent<TouchInteractable>() != null) {
						hit.collider.gameObject.GetComponent<TouchInteractable>().RegisterTouch(touch.fingerId);
					}
				}
			}
		}
	}
}
