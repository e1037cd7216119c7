/*
 * Acts as the singleton player target in battle. An enemy entering its trigger collider calls
 * PanpanReached and TakeDamage, which shakes the camera, vibrates, lets an urchin absorb the hit
 * and then lowers health. The health setter hides one tentacle object per lost point, pauses every
 * active enemy and touch input for the length of a hurt clip, and plays the hurt animation. At
 * zero health it freezes enemies for good and starts the death animation. Tentacles left are saved
 * on destroy or through CleanUpAndLeave, which also changes scene once dead. Start must run before
 * any hit, since it fills the tentacle queue and finds TouchFinder.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using MITETOR.Unity.Pooling;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.CameraEffects;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using Stopwatch = System.Diagnostics.Stopwatch;


namespace MITETOR.Unity.SushiSlap.Battle
{
	[RequireComponent(typeof(Collider2D))]
	public class Panpan : TouchInteractable
	{
		public const int HEALTH = 4;
		/// <summary>
		/// Holds the GameObject, not the component, so instance looks Panpan up on it at each call
		/// and returns null once the slot is cleared.
		/// </summary>
		private static GameObject _instance = null;

		public bool tutorial = false;
		public float enemySpeedUnit = 0.6f;
		public float cameraShakeDegreeWhenHit = 0.5f;
		public float cameraShakeDurationWhenHit = 0.45f;

		public Animator imageAnimator;

		public Transform healthTentacles;

		public Animator hurtAnimator;

		public string deathScene = "Shop";

		/// <summary>
		/// Indexed by the new health in the setter, so indices 1 to HEALTH-1 need clips; a hit
		/// taking health from 4 to 3 plays hurtAnimations[3].
		/// </summary>
		public AnimationClip[] hurtAnimations = new AnimationClip[HEALTH];
		public float hurtDuration = 1f;
		public float lookDuration = 0.1f;

		Collider2D _collider = null;
		int _health = HEALTH;

		/// <summary>
		/// Filled in child order in Start, so the earliest children of healthTentacles are hidden
		/// first as damage is taken.
		/// </summary>
		Queue<GameObject> healthTentacle = new Queue<GameObject>();

		Manager manager;
		TouchFinder touchFinder;

		#region Singleton properties

			public static Panpan instance
			{
				get 
				{ 
					return _instance == null ? null : _instance.GetComponent<Panpan>(); 
				}
			}

			void Awake ()
			{
				// The first Panpan claims the slot, and any later one destroys its own GameObject.
				if (_instance == null)
				{
					_instance = gameObject;
				}
				else if (instance != this)
				{
					Destroy(gameObject);
				}
			}

		#endregion

		#region MonoBehaviour methods

			void OnDestroy()
			{
				// A duplicate destroyed in Awake stops here, so it neither clears the slot nor
				// saves; a dead Panpan skips saving because CleanUpAndLeave handles it.
				if (_instance != gameObject) { return; }
				_instance = null; 

				if (!this.dead) { SaveTentacleData (false); }
			}

	 	#endregion

		#region Public properties

			public bool dead { get; private set; }

		    public new Collider2D collider
		    {
				get
				{
					if (_collider == null) { _collider = GetComponent<Collider2D>(); }
					return _collider;
				}
			}

			public int health
			{
				get { return _health; }

				set 
				{
					Devlog.Append("Entering Panpan health setter...");
					// Only a decrease does anything, so assigning an equal or higher value leaves
					// health and visuals unchanged.
					if (_health > value)
					{
						Devlog.Append ("Panpan's health is going down...");
						if (value > 0)
						{
							Devlog.Append(healthTentacle.ToString());
							Devlog.Append(Devlog.MakeStringFromEnumerable<AnimationClip>(hurtAnimations));
							var i = _health - value;
							// The lost amount is clamped to the tentacles still queued, so a drop
							// from 4 to 2 hides two and Dequeue is never called on an empty queue.
							i = i > healthTentacle.Count ? healthTentacle.Count : i;

							for (; i > 0; i --)
							{
								var tentacle = healthTentacle.Dequeue();
								tentacle.SetActive(false);
							}

							var maxWaitDuration = hurtAnimations[value].length;

							// Enemies in every lane and touch input are frozen for the same clip
							// length, so play resumes when the hurt animation ends.
							for (int j = 0; j < (int)Lanes.Max; j ++)
							{
								foreach(var enemy in Enemy.UnorderedActiveObjectsByLane[j])
								{
									enemy.Pause(maxWaitDuration);
								}
							}

							Devlog.Append("Starting Panpan hurt animation...");
							touchFinder.SleepForSeconds(maxWaitDuration);
							StartCoroutine(HurtAnimation(value, maxWaitDuration));
						}
						else
						{
							// this means player dies
							for (int j = 0; j < (int)Lanes.Max; j ++)
							{
								foreach(var enemy in Enemy.UnorderedActiveObjectsByLane[j])
								{
									// An infinite pause keeps enemies frozen for the rest of the
									// scene after death.
									enemy.Pause(float.PositiveInfinity);
								}
							}
							Devlog.Append("Starting Panpan death animation...");
							StartCoroutine(DeathAnimation());
						}

						// DeathAnimation has already set dead before its first yield, so dead is
						// true by the time the stored health reaches zero or below.
						_health = value;
					}
				}
			}

			Defenses.Powerups.Derived.Urchin urchins { get { return Defenses.Powerups.Derived.Urchin.instance; } }

		#endregion

		#region TouchInteractable methods

			protected override void Start ()
			{
				base.Start();

				manager = FindObjectOfType<Manager>();
				touchFinder = FindObjectOfType<TouchFinder>();

				for (int i = 0; i < HEALTH; i++)
				{
					healthTentacle.Enqueue(healthTentacles.GetChild(i).gameObject);
				}

				StartCoroutine(SkinHandling());
			}

			IEnumerator SkinHandling ()
			{
				yield return new WaitForEndOfFrame();
				// Waits until the end of the first frame before it sets the skin index from the
				// saved game and fires Decide.
				imageAnimator.SetInteger("Skin Index", (int)GameData.current.currentSkin);
				imageAnimator.SetTrigger("Decide");
			}

		#endregion

		#region MonoBehavior methods

			void OnTriggerEnter2D(Collider2D col)
			{
				if (!dead && col.CompareTag("Enemy"))
				{
					Devlog.Append(col.gameObject.name);
					var culprit = col.gameObject.GetComponent<Enemy>();
					culprit.PanpanReached();

					this.TakeDamage(culprit.enemyType, culprit.attack);
				}
			}

		#endregion

		#region Public interface (none MonoBehaviour)

			void SaveTentacleData (bool regenerating = false)
			{
				if (regenerating) { Devlog.Append("Player health when regenerating is " + health.ToString()); }

				// Health from 1 to HEALTH-1 is saved as it is, and anything higher is capped at
				// HEALTH. At zero or below, tentacles are regenerated when regenerating is true;
				// otherwise one tentacle is written to both the saved data and PlayerStats.
				if (health > 0)
				{
					if (health < HEALTH)
					{
						GamePersistenceUtil.currentGameData.tentaclesLeft = health;
					}
					else
					{
						GamePersistenceUtil.currentGameData.tentaclesLeft = HEALTH;
					}
				}
				else
				{
					if (regenerating)
					{
						PlayerStats.instance.RegenerateTentacles();
					}
					else
					{
						GamePersistenceUtil.currentGameData.tentaclesLeft = 1;
						PlayerStats.instance.tentaclesLeft = 1;
					}
				}

				try
				{
					GamePersistenceUtil.SaveGame ();
				}
				catch (System.Exception ex)
				{
					Devlog.Append ("Error encountered when updating player health...");
					Devlog.Append (ex.Message);

					throw ex;
				}
			}

			public void CleanUpAndLeave (string scene = "MainStageTest", bool regenerating = false)
			{
				if (regenerating) 
				{
					Devlog.Append("Player is regenerating tentacles...");

				}

				SaveTentacleData(regenerating);
				
				// A living Panpan only saves here; RedemptionButton calls this with regenerating
				// true.
				if (dead)
				{
					Spawning.Spawner.instance.StopSpawning();

					StartCoroutine(SceneTransitionManager.instance.GoToScene(scene, true));

					foreach(var c in ChallengeTracker.instance.challenges)
					{
						c.Reset();
					}
				}

			}

			public void TakeDamage (EnemyType enemyType, int damage = 1)
			{
				Devlog.Append("Panpan.TakeDamage - Shaking camera...");
				Camera.main.gameObject.GetComponent<CameraShake>().StartChromaticShake(cameraShakeDurationWhenHit, cameraShakeDegreeWhenHit, 0, 0);
				Handheld.Vibrate();
				
				// A Geist Clone still shakes the camera and vibrates but never deals damage. For
				// any other enemy, an urchin is used up first, and only when none is available
				// does the damage go through the health setter.
				if (enemyType != EnemyType.GeistClone)
				{
					Devlog.Append("Panpan.TakeDamage - Attacking enemy is not a Geist Clone");
					if (urchins == null || !urchins.UseUrchin())
					{
						Devlog.Append("Panpan.TakeDamage - Taking " + damage.ToString() + " damage");
						this.health -= damage;
					}
				}
			}

		#endregion
		#region Private utility methods

			IEnumerator HurtAnimation (int tentacleCount, float animationSeconds)
			{
				hurtAnimator.gameObject.SetActive(true);
				// Waits a frame end after activation so the animator is enabled before its
				// parameters are set; afterwards Tentacle Count goes back to HEALTH and the object
				// is hidden again.
				yield return new WaitForEndOfFrame();
				hurtAnimator.SetInteger("Tentacle Count", tentacleCount);
				hurtAnimator.SetBool("Ready", true);

				yield return new WaitForSeconds(animationSeconds);

				yield return new WaitForEndOfFrame();
				hurtAnimator.SetBool("Ready", false);
				hurtAnimator.SetInteger("Tentacle Count", HEALTH);
				hurtAnimator.gameObject.SetActive(false);

				Devlog.Append("Hurt animation completed");
			}

			IEnumerator DeathAnimation ()
			{
				dead = true;
				// Disabling the collider stops further trigger hits; the hurt animator stays
				// active, showing zero tentacles.
				this.collider.enabled = false;
				hurtAnimator.gameObject.SetActive(true);
				yield return new WaitForEndOfFrame();
				hurtAnimator.SetInteger("Tentacle Count", 0);
				hurtAnimator.SetBool("Ready", true);
			}

		#endregion
	}
}
