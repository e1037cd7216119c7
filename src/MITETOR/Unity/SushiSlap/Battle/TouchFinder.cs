/*
 * Routes each touch that began this frame to the objects under it in two passes: first the Defense
 * layer, then the Default and Enemy layers, so defense items receive touches before anything
 * behind them. Both passes raycast with a zero direction from the touch's world point, which acts
 * as a point test, and act only on hits carrying a TouchInteractable. In the second pass a powerup
 * may consume the touch while the Kraken is activated. Enemies become tentacle targets, and any
 * other hit disarms the piranha. Every hit object then registers the finger id.
 */
using UnityEngine;

using D = MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using S = MITETOR.Unity.SushiSlap.Battle.Sushi;

namespace MITETOR.Unity.SushiSlap.Battle
{
	public class TouchFinder : TouchInteraction.TouchFinder
	{
		// Easier access
		#region Properties
		private D.Kraken kraken
		{
			get
			{
				return D.Kraken.instance;
			}
		}

		private D.Krunchy krunchy
		{
			get
			{
				return D.Krunchy.instance;
			}
		}

		private Panpan panpan
		{
			get
			{
				return Panpan.instance;
			}
		}

		private D.Piranha piranha
		{
			get
			{
				return D.Piranha.instance;
			}
		}

		private S.SushiManager sushiManager
		{
			get
			{
				return S.SushiManager.instance;
			}
		}

		/// <summary>
		/// The tentacle's tip is handed to powerups, and touched enemies are added as its targets.
		/// </summary>
		private
			Defenses.Tentacle tentacle
		{
			get
			{
				return Defenses.Tentacle.instance;
			}
		}
		#endregion

		protected override void RegisterTouches()
		{
			//Register Defense layer's touches first
			//so Default and Enemy layers don't have an effect on defense items
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
					RaycastHit2D hit = Physics2D.Raycast(new Vector2(worldPosition.x, worldPosition.y), Vector2.zero, Mathf.Infinity,
					                                     LayerMask.GetMask("Defense"));

					if (hit)
					{
						if (hit.collider.gameObject.GetComponent<TouchInteractable>() != null)
						{
							TouchInteractable interactable = hit.collider.gameObject.GetComponent<TouchInteractable>();
							interactable.RegisterTouch(touch.fingerId);
						}
					}
				}
			}

			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touch.position);
					RaycastHit2D hit = Physics2D.Raycast(new Vector2(worldPosition.x, worldPosition.y), Vector2.zero, Mathf.Infinity,
					                                     LayerMask.GetMask("Default", "Enemy"));

					if (hit)
					{
						if (hit.collider.gameObject.GetComponent<TouchInteractable>() != null)
						{
							TouchInteractable interactable = hit.collider.gameObject.GetComponent<TouchInteractable>();

							//Is the object we touched a powerup? If so use it
							bool skipRegister = false;

							// Interact's result decides whether a touched enemy is skipped as a
							// tentacle target; the touch is still registered below.
							if (interactable.GetComponent<Defenses.Powerups.PowerupInteraction>() != null &&
							    !skipRegister && D.Kraken.Activated)
							{
								skipRegister = interactable.GetComponent<Defenses.Powerups.PowerupInteraction>().Interact(
									kraken, tentacle.tip.gameObject);
							}

							if (interactable.CompareTag("Enemy"))
							{
								// The cast assumes anything tagged Enemy is an Enemies.Enemy; any
								// other type throws InvalidCastException.
								Enemies.Enemy enemyTouched = (Enemies.Enemy)interactable;
								if (!skipRegister)
								{
									tentacle.AddTarget(enemyTouched);
								}
							}
							else
							{
								// Touching anything that is not an enemy disarms the piranha when
								// one exists.
								if (piranha != null)
								{
									piranha.Disarm();
								}
							}

							interactable.RegisterTouch(touch.fingerId);
						}
					}
				}
			}
		}
	}
}
