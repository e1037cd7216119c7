/*
 * Runs the battle tutorial as a one-way series of stages. Begin starts Intro, and the public
 * ConfirmEndOf methods move it on through Slap, Hook and Powerup to Finished. Each step starts
 * BeginAnimation, which pauses touch input, plays that stage's clip through the Animator and then
 * turns on that stage's gameplay. The Finished stage marks the tutorial complete, saves the game
 * and tells the scene Manager that the tutorial stage is over.
 */
using UnityEngine;
using System.Collections;
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;

namespace MITETOR.Unity.SushiSlap.Battle
{
	public class TutorialManager : MonoBehaviour
	{
		/// <summary>
		/// The order of these values matters: BeginAnimation uses (int)stage - 1 as an array index
		/// and passes (int)stage to the Animator's "Phase" parameter.
		/// </summary>
		public enum TutorialStage
		{
			Inactive,
			Intro,
			Slap,
			Hook,
			Powerup,
			Finished
		}
		
		/// <summary>
		/// Holds the GameObject, not the component. The instance property looks the component up on
		/// each access and returns null when nothing is registered.
		/// </summary>
		private static GameObject _instance;
		public static TutorialManager instance 
		{
			get { return (_instance == null) ? null : _instance.GetComponent<TutorialManager>(); }
		}
		
		#region Attributes
		
		[SerializeField]
		private Animator animationObject;
		[SerializeField]
		private AnimationClip reminderAnimation;
		/// <summary>
		/// Uses the same (int)stage - 1 index as startingPhaseWaitTimes, with no bounds check, so
		/// it needs one clip for every stage from Intro through Finished.
		/// </summary>
		[SerializeField]
		private AnimationClip[] mainAnimations = new AnimationClip[0];
		/// <summary>
		/// A stage whose index is past the end of this array waits zero. With the default length of
		/// 4, Finished (5) maps to index 4 and gets no wait.
		/// </summary>
		[SerializeField]
		private float[] startingPhaseWaitTimes = new float[4];
		[SerializeField]
		private TutorialEnemy[] tutorialEnemies = new TutorialEnemy[0];
		
		[SerializeField]
		private AbilityType givenPowerupType;
		[SerializeField]
		private string powerupResourcesPath = "Powerups";
		[SerializeField]
		private Transform powerupPosition;
		[SerializeField]
		private Transform worldCanvas;
		
		/// <summary>
		/// Counts the slaps still needed before the Hook stage. It is set in ConfirmEndOfIntro and
		/// can be raised once by the sushi reminder.
		/// </summary>
		private int slapCount;
		private int hookCount;
		private bool sushiReminder;

		private Hook hook;
		private Manager sceneManager;
		private TouchFinder touchFinder;
		#endregion
		
		public TutorialStage stage { get; private set; }
		
		private SushiManager sushiManager { get { return SushiManager.instance; } }
		
		private void Awake()
		{
			if(_instance == null)
			{
				_instance = gameObject;
			}
			else if(instance != this)
			{
				Destroy(gameObject);
			}
		}
		
		private void OnDestroy()
		{
			if(_instance == gameObject) _instance = null;
		}
		
		private void Start()
		{
			// Tutorial enemies stay hidden until the Slap stage's animation switches them on.
			foreach(TutorialEnemy enemy in tutorialEnemies)
			{
				enemy.gameObject.SetActive(false);
			}
			
			hook = FindObjectOfType<Hook>();
			sceneManager = FindObjectOfType<Manager>();
			touchFinder = FindObjectOfType<TouchFinder>();
		}
		
		/// <summary>
		/// Runs after the delay that ConfirmEndOfPowerup schedules. It cancels every pending End
		/// invoke so the finishing animation starts only once.
		/// </summary>
		private void End()
		{
			while(IsInvoking("End"))
				CancelInvoke("End");
			
			if(stage != TutorialStage.Finished)
				stage = TutorialStage.Finished;
			
			StartCoroutine(BeginAnimation(stage));
		}
		
		public void Begin()
		{
			if(stage == TutorialStage.Inactive)
			{
				stage = TutorialStage.Intro;
				StartCoroutine(BeginAnimation(stage));
			}
		}
		
		public void ConfirmEndOfIntro()
		{
			// Needs more sushi than one combo uses. For example, with sushiPerCombo 3 this needs
			// at least 4 sushi and then requires 9 slaps.
			if(gameObject.activeSelf && stage == TutorialStage.Intro && sushiManager.sushi > sushiManager.sushiPerCombo)
			{
				stage = TutorialStage.Slap;
				slapCount = 3 * sushiManager.sushiPerCombo;
				StartCoroutine(BeginAnimation(stage));
			}
		}
		
		/// <summary>
		/// Each slapped enemy lowers the count. The first time the sushi runs out, the reminder
		/// plays and adds one combo's worth of slaps. The second time, the tutorial moves to Hook
		/// anyway.
		/// </summary>
		public void ConfirmEndOfSlap(bool enemySlapped = false, bool sushiOut = false)
		{
			if(gameObject.activeSelf && stage == TutorialStage.Slap)
			{
				if(enemySlapped)
				{
					--slapCount;
					
					if(slapCount < 1)
					{
						stage = TutorialStage.Hook;
						sushiManager.End();
						StartCoroutine(BeginAnimation(stage));
					}
				}
				
				else if(sushiOut && sushiManager.sushi < 1)
				{
					if(sushiReminder == false)
					{
						sushiReminder = true;
						slapCount += sushiManager.sushiPerCombo;
						StartCoroutine(BeginSushiReminder());
					}
					else
					{
						stage = TutorialStage.Hook;
						sushiManager.End();
						StartCoroutine(BeginAnimation(stage));
					}
				}
			}
		}
		
		public void ConfirmEndOfHook()
		{
			if(stage == TutorialStage.Hook)
			{
				++hookCount;
				
				if(hookCount > 0)
				{
					stage = TutorialStage.Powerup;
					StartCoroutine(BeginAnimation(stage));
				}
			}
		}
		
		public void ConfirmEndOfPowerup(float duration)
		{
			// The stage becomes Finished at once, so later calls are ignored. The finishing
			// animation waits `duration` seconds through End.
			if(stage == TutorialStage.Powerup)
			{
				stage = TutorialStage.Finished;
				Invoke("End", duration);
			}
		}
		
		public void Remove()
		{
			animationObject.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// The parameter hides the field. The sequence only runs if the field still matches the
		/// parameter when the coroutine starts.
		/// </summary>
		private IEnumerator BeginAnimation(TutorialStage stage)
		{
			if(animationObject.gameObject.activeSelf == false)
			{
				animationObject.gameObject.SetActive(true);
			}
			
			if(this.stage == stage)
			{
				// Slap (2) gives index 1, so it uses startingPhaseWaitTimes[1] and
				// mainAnimations[1].
				int index = (int)stage - 1;
				float waitTime = (index < startingPhaseWaitTimes.Length) ? startingPhaseWaitTimes[index] : 0f;
				
				// Touch input sleeps for the wait plus the clip length, which covers the whole
				// sequence below.
				touchFinder.SleepForSeconds(waitTime + mainAnimations[index].length);
				Tentacle.ClearAllTargets();
				yield return new WaitForSeconds(waitTime);
				// While the clip plays, ingredients are cleared and active tutorial enemies are
				// dismissed. Both are restored once the clip's length has passed.
				SushiManager.instance.SetIngredientsCleared(true);
				
				foreach(TutorialEnemy enemy in tutorialEnemies)
				{
					if(enemy.gameObject.activeSelf)
					{
						enemy.Dismiss(false);
					}
				}
				
				yield return new WaitForEndOfFrame();
				
				animationObject.SetInteger("Phase", (int)stage);
				animationObject.SetBool("Flag", true);
				
				// "Flag" stays true for about three frames' worth of time. The rest of the clip's
				// length is then waited, so the two waits together match the clip.
				float flagtime = Time.deltaTime * 3f;
				yield return new WaitForSeconds(flagtime);
				yield return new WaitForEndOfFrame();
				
				animationObject.SetBool("Flag", false);
				yield return new WaitForSeconds(mainAnimations[index].length - flagtime);
				SushiManager.instance.SetIngredientsCleared(false);
				
				foreach(TutorialEnemy enemy in tutorialEnemies)
				{
					if(enemy.gameObject.activeSelf)
					{
						enemy.Respawn();
					}
				}
				
				switch(stage)
				{
					case TutorialStage.Intro:
						sushiManager.Begin();
						break;
						
					case TutorialStage.Slap:
						foreach(TutorialEnemy enemy in tutorialEnemies)
						{
							enemy.gameObject.SetActive(true);
						}
						break;
						
					case TutorialStage.Hook:
						hook.Activate();
						break;
						
					case TutorialStage.Powerup:
						// Spawns a powerup only if none exists yet. It raises the given type to at
						// least rank 1 and loads the prefab from Resources at "<path>/<type
						// name>".
						if(FindObjectsOfType<Powerup>().Length < 1)
						{
							if(PowerupData.instance.GetRank(givenPowerupType) < 1)
							{
								PowerupData.instance.RankUp(givenPowerupType);
							}
							GameObject powerup = Instantiate(Resources.Load<GameObject>(powerupResourcesPath + "/" + givenPowerupType.ToString()), powerupPosition.position, Quaternion.identity);
							powerup.transform.SetParent(worldCanvas);
						}
						break;
						
					case TutorialStage.Finished:
						foreach(TutorialEnemy enemy in tutorialEnemies)
						{
							if(enemy.gameObject.activeSelf)
							{
								enemy.Dismiss(true);
							}
						}
						
						GameData.current.isBattleTutorialCompleted = true;
						// A failed save is logged and rethrown, so EndStage is not reached in that
						// case.
						try { GamePersistenceUtil.SaveGame(); }
						catch(System.Exception e) 
						{
							Devlog.Append("Error encountered when completing tutorial...");
							Devlog.Append(e.Message);
							throw e;
						}
						
						sceneManager.EndStage(Manager.Stages.Tutorial);
						break;
				}
			}
		}
		
		/// <summary>
		/// Plays only while in Slap. It pulses "Remind" the same way BeginAnimation pulses "Flag",
		/// and keeps touch asleep for the reminder clip's length.
		/// </summary>
		private IEnumerator BeginSushiReminder()
		{
			if(animationObject.gameObject.activeSelf == false)
			{
				animationObject.gameObject.SetActive(true);
			}
			
			if(stage == TutorialStage.Slap)
			{
				touchFinder.SleepForSeconds(reminderAnimation.length);
				yield return new WaitForEndOfFrame();
				
				animationObject.SetBool("Remind", true);
				yield return new WaitForSeconds(Time.deltaTime * 3f);
				yield return new WaitForEndOfFrame();
				
				animationObject.SetBool("Remind", false);
			}
		}
	}
}
