// Scenes Loading, Intro, MainMenu and EnemyIntro.
using System;
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Miscellanous;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;
using StoreTouchFinder = MITETOR.Unity.SushiSlap.Store.TouchFinder;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// Maps the four scene names to their builders; the name "MainMenu" is built by
		/// MainMenuScene.
		/// </summary>
		static void RegisterBoot()
		{
			Engine.RegisterScene("Loading", Loading);
			Engine.RegisterScene("Intro", Intro);
			Engine.RegisterScene("MainMenu", MainMenuScene);
			Engine.RegisterScene("EnemyIntro", EnemyIntro);
		}

		/// <summary>
		/// Objects that later scenes look up are built here, such as the music object that Intro
		/// finds by its tag.
		/// </summary>
		static void Loading()
		{
			MainCamera();
			GameObject transitions = Obj("Scene Transition Manager");
			// Field and value pairs naming each scene; the death scene is the store scene "Shop",
			// and battle is "MainStageTest".
			Add<SceneTransitionManager>(transitions, "IntroScene", "Intro", "MainMenuScene", "MainMenu", "EnemyIntroScene", "EnemyIntro",
				"BattleScene", "MainStageTest", "BreakdownScene", "Breakdown", "DeathScene", "Shop");
			GameObject music = Obj("Music", transitions);
			// Intro finds this object through GameObject.FindWithTag("Music").
			music.tag = "Music";
			Sound(music);
			var wipes = new Material[6];
			// Six blank materials named "Wipe 0" to "Wipe 5".
			for (int i = 0; i < wipes.Length; i++) wipes[i] = new Material { name = "Wipe " + i };
			Add<ScreenTransitionManager>(Obj("Screen Transition Manager"), "materials", wipes);
			Add<PlayerStats>(Obj("PlayerStats"));
			Add<PowerupData>(Obj("PowerupData"));
			Add<ChallengeTracker>(Obj("ChallengeTracker"));
			Add<PlayerPreferences>(Obj("PlayerPreferences"));
			Add<AdManager>(Obj("AdManager"));
			// Moves on to Intro after the default delay of 1.
			Add<LoadingSceneManager>(Obj("Loading Scene Manager"), "sceneToGoTo", "Intro", "defaultLoadingDelay", 1f);
		}

		static void Intro()
		{
			MainCamera();
			// FindWithTag returns null when no object carries the tag, for example when Intro is
			// opened directly with --scene Intro; musicSource is then passed as null.
			GameObject music = GameObject.FindWithTag("Music");
			Add<IntroSceneManager>(Obj("Intro Scene Manager"), "sceneToGoTo", "MainMenu", "introAnimation", Clip("Intro", 6f),
				"musicSource", music != null ? music.GetComponent<AudioSource>() : null);
			// Gets the same BattleTentacleMaterial that the battle's screen tentacle takes as its
			// reference material.
			Add<IntroMaterialLoader>(Obj("Intro Material Loader"), "battleTentacleMaterial", BattleTentacleMaterial,
				"shopTentacleMaterial", ShopTentacleMaterial, "skinTextures", SkinTextures);
		}

		static void MainMenuScene()
		{
			MainCamera();
			Add<StoreTouchFinder>(Obj("Touch Finder"));
			GameObject menu = Obj("Main Menu");
			GameObject baseStage = Obj("Base Stage", menu);
			GameObject cave = Obj("Cave Stage", menu), levels = Obj("Level Select Stage", menu);
			GameObject powerups = Obj("Powerups Stage", menu), skins = Obj("Skin Selection Stage", menu);
			Add<MainMenu>(menu, "baseStage", baseStage, "baseStageAnimator", Add<Animator>(Obj("Base Stage Animation", baseStage)),
				"caveStage", cave, "levelSelectStage", levels, "powerupsStage", powerups, "skinSelectionStage", skins);

			MenuButton("Cave Button", baseStage, MainMenu.Stages.Cave, -6, 2);
			MenuButton("Level Select Button", baseStage, MainMenu.Stages.LevelSelect, -2, 2);
			MenuButton("Powerups Button", baseStage, MainMenu.Stages.Powerups, 2, 2);
			MenuButton("Skins Button", baseStage, MainMenu.Stages.SkinSelection, 6, 2);
			// Each sub-stage gets a back button at (-7, 4) that returns to the Base stage; "Level
			// Select Stage" gives "Level Select Back Button".
			foreach (GameObject stage in new[] { cave, levels, powerups, skins })
				MenuButton(stage.name.Replace(" Stage", "") + " Back Button", stage, MainMenu.Stages.Base, -7, 4);

			var waveLabel = Label("Wave Label", levels.transform, "", 0, 1);
			// The two arrows share one wave label and differ only in their direction string,
			// "Left" or "Right".
			foreach (var (name, x) in new[] { ("Left", -3f), ("Right", 3f) })
			{
				GameObject arrow = Obj(name + " Arrow", levels, x, 1);
				Box(arrow);
				Add<LevelSelect>(arrow, "direction", name, "waveCount", waveLabel, "audio", Sound(arrow));
			}
			// The Score Text object and its High Score label both sit at (0, -1) under the level
			// select stage.
			Add<ScoreText>(Obj("Score Text", levels, 0, -1), "highScore", Label("High Score", levels.transform, "", 0, -1));
			SceneButton("Play Button", levels, "EnemyIntro", 0, -3);
			SceneButton("Shop Button", powerups, "Shop", 0, 0);
			SkinSelectionStage(skins);
			// The four sub-stages are hidden only after all of their children, the skin stage's
			// included, are built; only the base stage stays visible.
			foreach (GameObject stage in new[] { cave, levels, powerups, skins }) stage.SetActive(false);
		}

		static partial void SkinSelectionStage(GameObject stage);

		static void MenuButton(string name, GameObject parent, MainMenu.Stages stage, float x, float y)
		{
			GameObject button = Obj(name, parent, x, y);
			Box(button, 2, 1);
			Add<MainMenuButton>(button, "stage", stage, "audio", Sound(button));
		}

		/// <summary>
		/// Public and returns the button, so other scene builders can place one too; the Shop scene
		/// uses it for its main menu button.
		/// </summary>
		public static GameObject SceneButton(string name, GameObject parent, string scene, float x, float y)
		{
			GameObject button = Obj(name, parent, x, y);
			Box(button, 2, 1);
			Add<SceneButton>(button, "scene", scene, "audio", Sound(button));
			return button;
		}

		static void EnemyIntro()
		{
			MainCamera();
			// One tapped clip per EnemyType value below Max, so the count follows the enum's size.
			Add<EnemyIntroSceneManager>(Obj("Enemy Intro Scene Manager"), "sceneAnimator", Add<Animator>(Obj("Enemy Intro Animation")),
				"tappedAnimations", Clips("Tapped", (int)EnemyType.Max, 1.5f), "nextScene", "MainStageTest");
		}
	}
}
