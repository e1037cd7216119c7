/*
 * Drives the game through scripted sessions: World.Start boots with an optional save and data
 * directory, and the returned session advances time with Wait and Step and sends input with Tap or
 * Quit. After that input, each test checks the active scene and the SceneTransitionManager state.
 * ToMainMenu is the shared boot-and-skip path for the menu and level tests. The persistence tests
 * keep Application.persistentDataPath from one run and start the next run with that directory and
 * no save, so the second run sees only what the first wrote.
 */
using System.Collections;
using System.Linq;
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void BootGoesThroughTheIntroToTheMainMenu()
		{
			var s = World.Start(save: World.Veteran());
			s.Wait(1.5f);
			Assert.Equal("Intro", World.Scene);
			Assert.Equal(SceneTransitionManager.States.Intro, SceneTransitionManager.instance.state);
			s.Wait(6.5f);
			Assert.True(World.Find<AudioSource>().isPlaying);
			AudioSource music = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
			s.Tap(new Vector2(960, 540));
			float cutoff = 0;
			// Runs at most 120 steps and stops at the first step that leaves Intro, so cutoff
			// holds the largest _Cutoff among the transition materials on the last step still in
			// Intro.
			for (int i = 0; i < 120 && World.Scene == "Intro"; i++)
			{
				cutoff = ScreenTransitionManager.instance.materials.Max(m => m.GetFloat("_Cutoff"));
				s.Step();
			}
			// Compared to two decimal places: the transition has fully covered the screen before
			// the scene switches.
			Assert.Equal(1f, cutoff, 2);
			Assert.True(music.volume < ScreenTransitionManager.instance.musicVolume / 4);
			Assert.Equal("MainMenu", World.Scene);
			// The scene name changes before the state does; the extra second lets the state reach
			// MainMenu.
			s.Wait(1f);
			Assert.Equal(SceneTransitionManager.States.MainMenu, SceneTransitionManager.instance.state);
		}

		/// <summary>Boots and taps through the intro (the tap skips it) to the main menu.</summary>
		internal static Player.Session ToMainMenu(GameData save, string dir = null)
		{
			var s = World.Start(save: save, dir: dir);
			s.Wait(1.5f);
			s.Tap(new Vector2(960, 540));
			// Three seconds cover the transition, so callers start in the main menu.
			s.Wait(3f);
			return s;
		}

		[Fact]
		public void FirstTapSkipsTheIntroAndANewGameIsRedirectedTowardsTheFirstBattle()
		{
			var s = World.Start();
			s.Wait(1.5f);
			s.Tap(new Vector2(960, 540));
			Assert.True(World.Find<AudioSource>().isPlaying);
			s.Wait(0.9f);
			Assert.Equal("Intro", World.Scene);
			s.Wait(2f);
			// Either state is accepted, since 2.9 s after the tap the battle may still be loading;
			// the previous state shows that the jump skipped the main menu.
			Assert.Contains(SceneTransitionManager.instance.state, new[] { SceneTransitionManager.States.LoadingBattle, SceneTransitionManager.States.Battle });
			Assert.Equal(SceneTransitionManager.States.Intro, SceneTransitionManager.instance.previousState);
		}

		[Fact]
		public void MainMenuButtonsShowTheirStageAfterASecond()
		{
			var s = ToMainMenu(World.Veteran());
			Assert.Equal("MainMenu", World.Scene);
			// The default veteran save leaves the shop tutorial incomplete, so this flag is on;
			// the next test completes the tutorial and expects the flag off.
			Assert.True(GameObject.Find("Base Stage Animation").GetComponent<Animator>().GetBool("Tutorial"));
			string[] stages = { "Cave", "Level Select", "Powerups", "Skin Selection" };
			string[] buttons = { "Cave Button", "Level Select Button", "Powerups Button", "Skins Button" };
			for (int i = 0; i < stages.Length; i++)
			{
				s.Tap(buttons[i]);
				s.Wait(0.8f);
				Assert.Equal(MainMenu.Stages.Base, MainMenu.instance.stage);
				s.Wait(0.3f);
				// Exactly one object ending in " Stage" is active, so opening one stage hides the
				// others.
				Assert.Equal(new[] { stages[i] + " Stage" }, Engine.AllGameObjects().Where(g => g.name.EndsWith(" Stage") && g.activeSelf).Select(g => g.name));
				s.Tap(stages[i] + " Back Button");
				s.Wait(1.1f);
				Assert.Equal(MainMenu.Stages.Base, MainMenu.instance.stage);
			}
		}

		[Fact]
		public void BaseStageTutorialFlagFollowsTheShopTutorial()
		{
			ToMainMenu(World.Veteran(d => d.isShopTutorialCompleted = true));
			Assert.False(GameObject.Find("Base Stage Animation").GetComponent<Animator>().GetBool("Tutorial"));
		}

		[Fact]
		public void LevelSelectStepsTheWaveWithinTheRecordedWaves()
		{
			var s = ToMainMenu(World.Veteran(d => { d.campaignWaveScores.Add(new CampaignWaveRecord(0, 120)); d.campaignWaveScores.Add(new CampaignWaveRecord(1, 340)); }));
			s.Tap("Level Select Button");
			s.Wait(1.1f);
			// The selection opens on wave 2, one past the highest recorded wave 1, and Right
			// cannot go above it.
			Assert.Equal("2", GameObject.Find("Wave Label").GetComponent<UnityEngine.UI.Text>().text);
			s.Tap("Right Arrow");
			// The wave field changes on the tap itself, while the labels need the short wait
			// below.
			Assert.Equal(2, PlayerStats.instance.wave);
			s.Tap("Left Arrow");
			s.Wait(0.1f);
			Assert.Equal("1", GameObject.Find("Wave Label").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("340", GameObject.Find("High Score").GetComponent<UnityEngine.UI.Text>().text);
			s.Tap("Left Arrow");
			s.Tap("Left Arrow");
			s.Wait(0.1f);
			Assert.Equal(0, PlayerStats.instance.wave);
			Assert.Equal("120", GameObject.Find("High Score").GetComponent<UnityEngine.UI.Text>().text);
		}

		[Fact]
		public void EnemyIntroShowsANewEnemyOnceAndRecordsIt()
		{
			var veteran = World.Veteran(d => { d.campaignWaveScores.Add(new CampaignWaveRecord(0)); d.campaignWaveScores.Add(new CampaignWaveRecord(1)); });
			var s = ToMainMenu(veteran);
			string dir = Application.persistentDataPath;
			s.Tap("Level Select Button");
			s.Wait(1.1f);
			s.Tap("Play Button");
			s.Wait(1f);
			Assert.Equal("EnemyIntro", World.Scene);
			s.Wait(0.5f);
			Assert.Equal((int)EnemyType.Eel, GameObject.Find("Enemy Intro Animation").GetComponent<Animator>().GetInteger("Index"));
			// Resetting the statics and reloading from disk shows that the encounter was written
			// to the save, not only kept in memory.
			World.ResetGameStatics();
			GamePersistenceUtil.LoadGame();
			Assert.Contains(EnemyType.Eel, GamePersistenceUtil.currentGameData.enemiesEncountered);
			s.Tap(new Vector2(960, 540));
			s.Wait(1.4f);
			Assert.Equal("EnemyIntro", World.Scene);
			s.Wait(1f);
			Assert.NotEqual("EnemyIntro", World.Scene);
			Assert.Equal(SceneTransitionManager.States.EnemyIntro, SceneTransitionManager.instance.previousState); // one leave for the tap

			// A null save with the kept directory loads the first run's file; with the Eel already
			// recorded, Play skips the intro and heads for battle.
			s = ToMainMenu(null, dir);
			s.Tap("Level Select Button");
			s.Wait(1.1f);
			s.Tap("Play Button");
			s.Wait(1f);
			Assert.Contains(SceneTransitionManager.instance.state, new[] { SceneTransitionManager.States.LoadingBattle, SceneTransitionManager.States.Battle });
		}

		[Fact]
		public void QuittingSavesAndTheNextRunStartsFromTheSave()
		{
			var s = World.Start(save: World.Veteran(d => d.campaignWaveScores.Add(new CampaignWaveRecord(0, 50))));
			string dir = Application.persistentDataPath;
			s.Wait(1.5f);
			// Changed after boot, so only a save made on Quit can carry the 7 into the next run.
			GameData.current.goldenSushiCount = 7;
			s.Quit();
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, GamePersistenceUtil.DefaultSaveName)));
			Assert.Contains("Saving game", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "devlog.txt")));

			World.Start(dir: dir).Wait(0.1f);
			Assert.Equal(7, GameData.current.goldenSushiCount);
			// Wave 1 follows from the single recorded wave 0.
			Assert.Equal(1, PlayerStats.instance.wave);
			Assert.Equal(50, GameData.current.GetWaveHighScore(0));
		}

		static IEnumerator Go(string scene) => SceneTransitionManager.instance.GoToScene(scene, false);

		[Fact]
		public void GoToSceneRedirectsAndGoToPreviousSceneReturns()
		{
			var s = World.Start();
			s.Wait(1.5f);
			var stm = SceneTransitionManager.instance;
			var runner = World.Find<IntroMaterialLoader>();
			runner.StartCoroutine(Go("MainMenu"));
			// StartCoroutine runs up to the first yield at once, so the state can be read right
			// away: the MainMenu request becomes battle loading while the battle tutorial is
			// incomplete.
			Assert.Equal(SceneTransitionManager.States.LoadingBattle, stm.state);
			Assert.DoesNotContain(EnemyType.Max, GameData.current.enemiesEncountered);

			GameData.current.isBattleTutorialCompleted = true;
			runner.StartCoroutine(Go("MainMenu"));
			Assert.Equal(SceneTransitionManager.States.LoadingMainMenu, stm.state);
			s.Wait(1f);
			Assert.Equal("MainMenu", World.Scene);
			Assert.Equal(SceneTransitionManager.States.MainMenu, stm.state);

			PlayerStats.instance.wave = 2;
			// The coroutine host now comes from MainMenu, because the Intro objects are gone after
			// the scene change.
			World.Find<MainMenu>().StartCoroutine(Go("EnemyIntro"));
			Assert.Equal(SceneTransitionManager.States.LoadingEnemyIntro, stm.state);
			s.Wait(1f);
			Assert.Equal("EnemyIntro", World.Scene);
			stm.GoToPreviousScene(false);
			Assert.Equal(SceneTransitionManager.States.LoadingMainMenu, stm.state);
			s.Wait(1f);
			Assert.Equal("MainMenu", World.Scene);
		}

		[Fact]
		public void ASavedGameRoundTrips()
		{
			string dir = World.NewDataDir();
			var data = World.Veteran(d =>
			{
				d.campaignWaveScores.Add(new CampaignWaveRecord(0, 900));
				d.enemiesEncountered.Add(EnemyType.Eel);
				d.ChangePowerupRank(MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.AbilityType.Mochi, 3);
				d.unlockedSkins.Add(SkinType.Ninja);
				d.currentSkin = SkinType.Ninja;
			});
			World.Save(dir, data);
			World.ResetGameStatics();
			GamePersistenceUtil.LoadGame();
			GameData loaded = GamePersistenceUtil.currentGameData;
			// NotSame shows that the data was read back as a new object; equal ToString output
			// shows that the printed fields survived.
			Assert.NotSame(data, loaded);
			Assert.Equal(data.ToString(), loaded.ToString());
		}
	}
}
