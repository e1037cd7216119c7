/*
 * Drives the scene flow as a single persistent state machine. GoToScene records the current state
 * as previousState, resolves the requested scene through its redirects, sets the matching Loading
 * state, plays the covering wipe through ScreenTransitionManager and then loads the scene. Update
 * then polls every frame until the active scene's name matches, starts the reveal wipe and settles
 * into the non-loading state. The transitioning flag keeps Update idle while GoToScene is
 * mid-wipe, and the static enemy and powerup registries are emptied before every load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace MITETOR.Unity.SushiSlap.SceneTransition
{
	public class SceneTransitionManager:MonoBehaviour
	{
		private static SceneTransitionManager _instance;
		
		/// <summary>
		/// Gets the instance of the <see cref="SceneTransitionManager"/> class.
		/// </summary>
		/// <value>The instance.</value>
		public static SceneTransitionManager instance
		{
			get{
				if(_instance == null)
				{
					//No static instance exists, so let's find the only instance of any game object with this component.
					_instance = FindObjectOfType<SceneTransitionManager>();
				}
				
				return _instance;
			}
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			if(_instance == null)
			{
				//Since there is no current static member, we will set this as the static member reference holder.
				_instance = this;
				
				//Never destroy on load since singletons should never be destroyed.
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				//Since there already is a current static member, we should destroy this game object.
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Each name is compared with the active scene's name and passed to SceneManager.LoadScene,
		/// so it must match the scene's name in the build exactly.
		/// </summary>
		public string IntroScene;
		public string MainMenuScene;
		public string EnemyIntroScene;
		public string BattleScene;
		public string BreakdownScene;
		public string DeathScene;

		public States state;
		/// <summary>
		/// Holds the state that was current when the last GoToScene call began, before any
		/// redirect, and GoToPreviousScene uses it as its target.
		/// </summary>
		public States previousState{get;private set;}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			// During the covering wipe, state is already a Loading value. When the same scene is
			// being reloaded, its name already matches, so without this guard the wipe would be
			// cancelled and reversed before the load.
			if(!transitioning)
			{
				switch(state)
				{
					// Startup needs no scene check. It leaves the wipe idle and set to reveal,
					// then waits in GameReady, which has no handler, until GoToScene is called.
					case States.LoadingGame:
					{
						ScreenTransitionManager.instance.reverse = true;
						ScreenTransitionManager.instance.Cancel();
						state = States.GameReady;

						break;
					}
					case States.LoadingIntro:
					{
						if(SceneManager.GetActiveScene().name.Equals(IntroScene))
						{
							ScreenTransitionManager.instance.Cancel();
							state = States.Intro;
						}

						break;
					}
					// Cancel resets the phase machine, reverse makes the wipe uncover the screen
					// and fade the music in, and Begin starts it. The same sequence is used for
					// the scenes below.
					case States.LoadingMainMenu:
					{
						if(SceneManager.GetActiveScene().name.Equals(MainMenuScene))
						{
							ScreenTransitionManager.instance.reverse = true;
							ScreenTransitionManager.instance.Cancel();
							ScreenTransitionManager.instance.Begin();
							state = States.MainMenu;
						}

						break;
					}
					case States.LoadingEnemyIntro:
					{
						if(SceneManager.GetActiveScene().name.Equals(EnemyIntroScene))
						{
							ScreenTransitionManager.instance.reverse = true;
							ScreenTransitionManager.instance.Cancel();
							ScreenTransitionManager.instance.Begin();
							state = States.EnemyIntro;
						}

						break;
					}
					case States.LoadingBattle:
					{
						if(SceneManager.GetActiveScene().name.Equals(BattleScene))
						{
							// The normal reveal plays. With 3 or fewer tentaclesLeft, Panpan's
							// health is also set from tentaclesLeft, for example 2 tentacles gives
							// health 2.
							ScreenTransitionManager.instance.reverse = true;
							ScreenTransitionManager.instance.Cancel();
							ScreenTransitionManager.instance.Begin();
							if(GameManagement.PlayerStats.instance.tentaclesLeft <= 3)
							{
								Battle.Panpan.instance.health = GameManagement.PlayerStats.instance.tentaclesLeft;
							}

							state = States.Battle;
						}

						break;
					}
					case States.LoadingBreakdown:
					{
						if(SceneManager.GetActiveScene().name.Equals(BreakdownScene))
						{
							ScreenTransitionManager.instance.reverse = true;
							ScreenTransitionManager.instance.Cancel();
							ScreenTransitionManager.instance.Begin();
							state = States.Breakdown;
						}

						break;
					}
					case States.LoadingDeath:
					{
						if(SceneManager.GetActiveScene().name.Equals(DeathScene))
						{
							ScreenTransitionManager.instance.reverse = true;
							ScreenTransitionManager.instance.Cancel();
							ScreenTransitionManager.instance.Begin();
							state = States.Death;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Clears out all of the statically-allocated collections so that scenes can load correctly.
		/// </summary>
		private void ClearStaticLists()
		{
			// Static registries outlive scenes, so without this the next scene would start out
			// holding objects from the scene being unloaded.
			foreach(List<Battle.Enemies.Enemy> collection in Battle.Enemies.Enemy.UnorderedActiveObjectsByLane)
			{
				collection.Clear();
			}

			Battle.Defenses.Powerups.PowerupInteraction.UnorderedActiveObjects.Clear();
			Battle.Enemies.Shifter.UnorderedActiveObjects.Clear();
		}

		public void GoToPreviousScene(bool delayTransition)
		{
			ClearStaticLists();

			string scene = string.Empty;

			// Only settled states map to a scene name. A Loading or GameReady value matches no
			// case and leaves the name empty.
			switch(previousState)
			{
				case States.Intro:
				{
					scene = IntroScene;

					break;
				}
				case States.MainMenu:
				{
					scene = MainMenuScene;

					break;
				}
				case States.EnemyIntro:
				{
					scene = EnemyIntroScene;

					break;
				}
				case States.Battle:
				{
					scene = BattleScene;

					break;
				}
				case States.Breakdown:
				{
					scene = BreakdownScene;

					break;
				}
				case States.Death:
				{
					scene = DeathScene;

					break;
				}
			}

			StartCoroutine(GoToScene(scene, delayTransition));
		}

		public void ReloadScene(bool delayTransition)
		{
			ClearStaticLists();

			string scene = string.Empty;

			switch(state)
			{
				case States.Intro:
				{
					scene = IntroScene;
					
					break;
				}
				case States.MainMenu:
				{
					scene = MainMenuScene;
					
					break;
				}
				case States.EnemyIntro:
				{
					scene = EnemyIntroScene;
					
					break;
				}
				case States.Battle:
				{
					scene = BattleScene;
					
					break;
				}
				case States.Breakdown:
				{
					scene = BreakdownScene;
					
					break;
				}
				case States.Death:
				{
					scene = DeathScene;
					
					break;
				}
			}

			StartCoroutine(GoToScene(scene, delayTransition));
		}

		/// <summary>
		/// This must run under StartCoroutine. The checks below are separate ifs, not else-ifs, so
		/// a redirect falls through to the later checks. For example, asking for the main menu
		/// before the battle tutorial is completed becomes the enemy intro, which in turn becomes
		/// the battle if the wave's enemy needs no briefing.
		/// </summary>
		public IEnumerator GoToScene(string scene, bool delayTransition)
		{
			ClearStaticLists();

			// If we're leaving the battle scene, we'll deactivate all powerups that are currently loaded
			if(state == States.Battle)
			{
				Battle.Defenses.Powerups.ActivePowerup[] loadedPowerups = FindObjectsOfType<Battle.Defenses.Powerups.ActivePowerup>();

				foreach(Battle.Defenses.Powerups.ActivePowerup powerup in loadedPowerups)
				{
					powerup.ForceDeactivation();
				}
			}

			previousState = state;

			// If we're going to the intro scene, it means we're in the opening
			if(scene.Equals(IntroScene))
			{
				state = States.LoadingIntro;
			}
			// If the scene is the main menu scene, we'll check to see if the tutorial has been played through
			// If it has not, then we go to the enemy intro scene - the tutorial scene
			// If it has been, we go to the main menu scene
			if(scene.Equals(MainMenuScene))
			{
				if(GameManagement.GamePersistenceUtil.currentGameData.isBattleTutorialCompleted)
				{
					state = States.LoadingMainMenu;
				}
				else
				{
					scene = EnemyIntroScene;
					state = States.LoadingEnemyIntro;
				}
			}
			// If the scene is the enemy intro scene, we'll check to see if this enemy intro (information) has already
			// been shown. If so, we'll go to the battle scene instead. Otherwise, we'll go to the enemy info scene.
			if(scene.Equals(EnemyIntroScene))
			{
				int wave = GameManagement.PlayerStats.instance.wave;
				Battle.Enemies.EnemyType[] enemyIntros = Battle.Modes.Campaign.WaveController.EnemyIntros;

				// A briefing shows only when the wave indexes into EnemyIntros, the entry is not
				// EnemyType.Max and the enemy is not yet in enemiesEncountered. For example, wave
				// 5 with five entries goes straight to battle.
				if(wave < enemyIntros.Length && enemyIntros[wave] != Battle.Enemies.EnemyType.Max && !GameManagement.GamePersistenceUtil.currentGameData.enemiesEncountered.Contains(enemyIntros[wave]))
				{
					state = States.LoadingEnemyIntro;

					GameManagement.GamePersistenceUtil.currentGameData.enemiesEncountered.Add(enemyIntros[wave]);

					// We save the game once again right here to ensure that if the user exits out of the game at this
					// stage, we player will no longer have to wait through "encounter" text boxes for loading
					try 
					{
						GameManagement.GamePersistenceUtil.SaveGame();
					}
					catch(System.Exception exception)// catches generic exception
					{
						// A failed save is logged and rethrown, which ends the coroutine before
						// any wipe or load starts.
						Devlog.Append("Error encountered when recording an encountered enemy...");
						Devlog.Append(exception.Message);
						throw exception;
					}
				}
				else
				{
					scene = BattleScene;

					state = States.LoadingBattle;
				}
			}
			// If the scene is the battle scene, our state will obviously be loading battle
			if(scene.Equals(BattleScene))
			{
				state = States.LoadingBattle;
			}
			// If the scene is the breakdown scene, our state will obviously be loading breakdown
			if(scene.Equals(BreakdownScene))
			{
				state = States.LoadingBreakdown;
			}
			// If the scene is the death scene, our state will obviously be loading death
			if(scene.Equals(DeathScene))
			{
				state = States.LoadingDeath;
			}
			
			// If the battle is complete and we're going to the roll call screen, we need to prevent
			// the breakdown data from being wiped off of the persistent data
			if(previousState == States.Battle && state == States.LoadingBreakdown)
			{
				DontDestroyOnLoad(Breakdown.BreakdownData.instance.gameObject);
			}

			// If the loading scene is the intro scene, we'll not have to transition it.
			// Otherwise, we will.
			if(state != States.LoadingIntro)
			{
				transitioning = true;
				
				ScreenTransitionManager.instance.Cancel();
				// A forward wipe covers the screen and fades the music out. The optional
				// transitionDelay wait, 1 second by default, comes before Begin.
				ScreenTransitionManager.instance.reverse = false;
				
				// We do this check here because sometimes we can avoid waiting
				// for the transitionDelay seconds. 
				if(delayTransition)
				{
					yield return new WaitForSeconds(ScreenTransitionManager.instance.transitionDelay);
				}
				
				ScreenTransitionManager.instance.Begin();

				// At 60 fps with the default durations this is about 0.62 s, so the screen is
				// fully covered before the load.
				yield return new WaitForSeconds(ScreenTransitionManager.instance.totalTransitionDuration);
			}
			
			// SceneManager.LoadScene completes on a later frame, and Update then waits for the new
			// scene to become active.
			transitioning = false;
			
			SceneManager.LoadScene(scene);
		}

		private bool transitioning;

		/// <summary>
		/// Provides a grouping of states.
		/// </summary>
		public enum States
		{
			LoadingGame,
			GameReady,
			LoadingIntro,
			Intro,
			LoadingMainMenu,
			MainMenu,
			LoadingEnemyIntro,
			EnemyIntro,
			LoadingBattle,
			Battle,
			LoadingBreakdown,
			Breakdown,
			LoadingDeath,
			Death
		}
	}
}
