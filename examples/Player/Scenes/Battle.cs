// Scene MainStageTest, the battle: Panpan in the middle, four lanes from the screen's corners, the
// sushi ingredients along the bottom, the powerup choice and plates at the top, a hook on each side.
// World layout (camera size 5 on 16:9): x in [-8.9, 8.9], y in [-5, 5].
using MITETOR.Unity.Pooling;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Display;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Spawning;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using UnityEngine;
using BreakdownData = MITETOR.Unity.SushiSlap.Breakdown.BreakdownData;
using CampaignWaveController = MITETOR.Unity.SushiSlap.Battle.Modes.Campaign.WaveController;
using SushiUI = MITETOR.Unity.SushiSlap.Battle.Sushi.UI;

namespace Player
{
	public static partial class Scenes
	{
		static partial void RegisterBattle()
		{
			RegisterBattlePrefabs();
			RegisterPowerups();
			Engine.RegisterScene("MainStageTest", Battle);
		}

		static void Battle()
		{
			MainCamera();
			Add<TouchFinder>(Obj("Touch Finder"));
			GameObject worldCanvas = Obj("World Canvas");

			// Panpan, its four health tentacles and its hurt display (which holds the game-over buttons).
			GameObject panpan = Obj("Panpan");
			Add<CircleCollider2D>(panpan, "radius", 1f);
			GameObject healthTentacles = Obj("Health Tentacles", panpan);
			for (int i = 0; i < 4; i++) Obj("Health Tentacle " + i, healthTentacles, -0.6f + 0.4f * i, -0.8f);
			GameObject hurtDisplay = Obj("Panpan Hurt", panpan);
			Add<Panpan>(panpan, "imageAnimator", Add<Animator>(Obj("Panpan Image", panpan)), "healthTentacles", healthTentacles.transform,
				"hurtAnimator", Add<Animator>(hurtDisplay), "hurtAnimations", Clips("Panpan Hurt", 4, 1f));
			GameObject gameOverButton = Obj("Game Over Button", hurtDisplay, -2.5f, -2.5f), mainMenuButton = Obj("Main Menu Button", hurtDisplay, 2.5f, -2.5f);
			Box(gameOverButton, 2, 1);
			Box(mainMenuButton, 2, 1);
			Add<GameOverButton>(gameOverButton, "scene", "Shop", "audio", Sound(gameOverButton));
			Add<MainMenuButton>(mainMenuButton, "scene", "MainMenu", "audio", Sound(mainMenuButton));
			GameObject redemptionButton = Obj("Redemption Button", hurtDisplay, 0, -2.5f);
			Box(redemptionButton, 2, 1);
			Add<RedemptionButton>(redemptionButton, "audio", Sound(redemptionButton));
			hurtDisplay.SetActive(false);
			// Panpan's screen tentacle (its sprite rebuilt from the battle tentacle material), range indicator and bar.
			GameObject screenTentacle = Obj("Screen Tentacle", panpan);
			Add<SpriteRenderer>(screenTentacle, "sprite", Sprite.Create(new Texture2D(256, 256), new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f), 100f));
			Add<ScreenTentacle>(screenTentacle, "referenceMaterial", BattleTentacleMaterial);
			Add<RangeIndicator>(Obj("Range Indicator", panpan));
			GameObject panpanBar = Root("Panpan Bar", 0, 4.6f);
			Box(panpanBar, 3, 0.4f);
			Add<PanpanBar>(panpanBar);

			// The slapping tentacle: it winds up at its origin and its tip strikes the target.
			GameObject tentacle = Root("Tentacle", 0, 0.5f);
			GameObject tentacleTip = Obj("Tentacle Tip", tentacle);
			tentacleTip.tag = "Tentacle";
			Sound(tentacle);
			Add<Tentacle>(tentacle, "lerpingSpeed", 8f, "Origin", Obj("Tentacle Origin", tentacle).transform, "tip", tentacleTip.transform,
				"windUpAnimationClip", Clip("Tentacle Wind Up", 0.2f));

			// Sushi: three orientations of the ingredients Nori, Rice, Protein (children in that order).
			GameObject sushi = Obj("Sushi Manager");
			float[][] orientations = { new[] { -2.5f, 0f, 2.5f }, new[] { 2.5f, -2.5f, 0f }, new[] { 0f, 2.5f, -2.5f } };
			var orientationTransforms = new Transform[orientations.Length];
			for (int o = 0; o < orientations.Length; o++)
			{
				GameObject orientation = Obj("Ingredients " + o, sushi);
				orientationTransforms[o] = orientation.transform;
				for (Ingredient.Types type = Ingredient.Types.Nori; type < Ingredient.Types.Max; type++)
					IngredientObject(type, orientation, orientations[o][(int)type], -4f);
			}
			var sushiUI = new SushiUI();
			Set(sushiUI, "_sushiCount", Label("Sushi Count", null, "0", -7.5f, 4.3f));
			Set(sushiUI, "_sushiIcon", Add<Animator>(Root("Sushi Icon", -8.3f, 4.3f)));
			Add<SushiManager>(sushi, "ui", sushiUI, "ingredientOrientations", orientationTransforms);

			// The hooks: each enters from its catch point (off screen) to its rest point; the Hook's own
			// collider takes the touch, a child trigger on its Rigidbody2D catches enemies while dragged.
			GameObject dummy = Root("Dummy", 0, -12f);
			Box(dummy);
			Add<Dummy>(dummy);
			dummy.SetActive(false);
			var hooks = new Hook[2];
			foreach (var (side, x) in new[] { ("Left", -1f), ("Right", 1f) })
			{
				int index = side == "Left" ? 0 : 1;
				GameObject hook = Root(side + " Hook", 10.5f * x, 0);
				hook.layer = Layer("Defense");
				Box(hook);
				Add<Rigidbody2D>(hook, "isKinematic", true);
				GameObject hookCatch = Obj(side + " Hook Catch", hook);
				hookCatch.layer = Layer("Ignore Raycast");
				Add<CircleCollider2D>(hookCatch, "radius", 0.4f, "isTrigger", true);
				hooks[index] = Add<Hook>(hook, "index", index, "dummy", dummy.GetComponent<Dummy>(),
					"restPoint", Root(side + " Hook Rest Point", 7.5f * x, 0).transform);
			}

			Add<Manager>(Obj("Battle Manager"), "nextScene", "Breakdown", "sampleHurtAnimation", Clip("Panpan Hurt Sample", 1f), "hooks", hooks);

			// Enemies: the spawner (its lane points in Lanes order), the pools and the wave's score keeping.
			GameObject spawnPoints = Obj("Spawn Points");
			foreach (var (lane, x, y) in new[] { ("Top Right", 9.5f, 2.5f), ("Bottom Right", 9.5f, -2.5f), ("Top Left", -9.5f, 2.5f), ("Bottom Left", -9.5f, -2.5f) })
				Obj(lane + " Spawn Point", spawnPoints, x, y);
			Add<PoolManager>(Obj("Pool Manager"));
			var enemyPrefabs = new GameObject[EnemyNames.Length];
			for (int i = 0; i < enemyPrefabs.Length; i++) enemyPrefabs[i] = Resources.Load<GameObject>("Enemies/" + EnemyNames[i]);
			GameObject waveController = Obj("Wave Controller");
			Add<PoolRequest>(waveController, "prefabs", enemyPrefabs, "poolSize", 8);
			Add<CampaignWaveController>(waveController);
			Add<Spawner>(Obj("Spawner"), "firstEnemy", enemyPrefabs[0], "spawnerPositions", spawnPoints.transform);
			Add<BreakdownData>(Obj("Breakdown Data"), "scoreText", Label("Score", null, "0", 7.5f, 4.3f),
				"slappedEnemyScore", 10, "hookedEnemyScore", 20, "frozeEnemyScore", 15, "ignitedEnemyScore", 5,
				"madeSushiScore", 5, "madeExcessSushiScore", 2, "madeSuperSushiScore", 20, "lostHealthScore", -50,
				"slapComboSteady", 10, "slapComboJump", 25);
			Add<SlapCounter>(Obj("Slap Counter"), "effect", Label("Slap Combo", null, "", 0, 2f), "animation", Clip("Slap Combo", 1f));

			// Powerups: the choice (two selections with one child image per AbilityType, arrows, confirm),
			// the plates the chosen powerups stand on, and the effect objects the Manager finds by tag.
			GameObject selection = Obj("Powerup Selection");
			GameObject leftPlate = Root("Left Plate", -5f, 3.5f), rightPlate = Root("Right Plate", 5f, 3.5f);
			var selectionManager = Add<PowerupSelectionManager>(Obj("Powerup Selection Manager"), "permanentPlates", new[] { leftPlate, rightPlate },
				"selectionAnimator", Add<Animator>(selection), "leavingAnimation", Clip("Powerup Selection Leaving", 0.5f));
			PowerupSelection left = PowerupChoice("Left", selection, -5f, selectionManager, worldCanvas);
			PowerupSelection right = PowerupChoice("Right", selection, 5f, selectionManager, worldCanvas);
			Set(left, "other", right);
			Set(right, "other", left);
			GameObject confirm = Obj("Confirm Button", selection, 0, 3.5f);
			Box(confirm, 2, 1);
			Add<ConfirmButton>(confirm, "audio", Sound(confirm));
			for (AbilityType type = AbilityType.Blowfish; type <= AbilityType.Volcano; type++)
			{
				GameObject effect = Obj(type + " Effect");
				effect.tag = type + " Effect";
				if (type == AbilityType.Krunchy) for (int i = 0; i < 3; i++) Obj("Krunchy Roll " + i, effect, -4f + 4f * i, 4f);
				if (type == AbilityType.Mochi) Add<Animator>(effect);
			}

			// The tutorial (removed at once when the saved game has done it).
			var tutorialEnemies = new TutorialEnemy[4];
			for (int i = 0; i < tutorialEnemies.Length; i++)
			{
				GameObject enemy = Root("Tutorial Enemy " + i, i % 2 == 0 ? -4f : 4f, i < 2 ? 2f : -2f);
				enemy.tag = "Enemy";
				enemy.layer = Layer("Enemy");
				Box(enemy, 1, 1, trigger: true);
				GameObject image = Obj("Image", enemy);
				tutorialEnemies[i] = Add<TutorialEnemy>(enemy, "_EnemyType", EnemyType.Tutorial, "renderer", Add<SpriteRenderer>(image),
					"deathAnimator", Add<Animator>(image));
			}
			Add<TutorialManager>(Obj("Tutorial Manager"), "animationObject", Add<Animator>(Obj("Tutorial Animation")),
				"reminderAnimation", Clip("Tutorial Reminder", 2f), "mainAnimations", Clips("Tutorial Stage", 5, 2f),
				"startingPhaseWaitTimes", new[] { 0.5f, 0.5f, 0.5f, 0.5f }, "tutorialEnemies", tutorialEnemies,
				"givenPowerupType", AbilityType.Blowfish, "powerupPosition", Root("Tutorial Powerup Position", -5f, 3.5f).transform,
				"worldCanvas", worldCanvas.transform);
		}

		/// <summary>A root object at a world point.</summary>
		static GameObject Root(string name, float x, float y) => Obj(name, (Transform)null, x, y);

		static void IngredientObject(Ingredient.Types type, GameObject orientation, float x, float y)
		{
			GameObject ingredient = Obj(type.ToString(), orientation, x, y);
			Box(ingredient, 1.5f, 1.5f);
			GameObject ready = Obj(type + " Ready", ingredient), wrong = Obj(type + " Wrong", ingredient), bubbles = Obj(type + " Bubbles", ingredient);
			GameObject holder = Obj(type + " Sushi Tentacles", ingredient);
			Obj(type + " Sushi Tentacle", holder).SetActive(false);
			foreach (GameObject hidden in new[] { ready, wrong, bubbles }) hidden.SetActive(false);
			Add<Ingredient>(ingredient, "type", type, "idleState", Obj(type + " Idle", ingredient), "readyState", ready, "wrongState", wrong,
				"bubbles", bubbles, "tentacleHolder", Add<SushiTentacleHolder>(holder, "sampleSushiTentacleAnimation", Clip("Sushi Tentacle", 0.5f)));
		}

		/// <summary>One side of the powerup choice: its seven images (index = AbilityType) and its two arrows.</summary>
		static PowerupSelection PowerupChoice(string side, GameObject parent, float x, PowerupSelectionManager manager, GameObject worldCanvas)
		{
			GameObject choice = Obj(side + " Powerup Selection", parent, x, 3.5f);
			for (AbilityType type = AbilityType.Blowfish; type <= AbilityType.None; type++)
				Obj(side + " " + type + " Image", choice).SetActive(false);
			var selection = Add<PowerupSelection>(choice, "worldCanvas", worldCanvas.transform, "selectionManager", manager, "side", side);
			foreach (var (name, dx) in new[] { ("Previous", -1.5f), ("Next", 1.5f) })
			{
				GameObject arrow = Obj(side + " Selection " + name + " Arrow", parent, x + dx, 3.5f);
				Box(arrow);
				Add<Arrow>(arrow, "isRightArrow", name == "Next", "selector", selection, "audio", Sound(arrow));
			}
			return selection;
		}
	}
}
