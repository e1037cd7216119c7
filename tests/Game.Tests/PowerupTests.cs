// The powerup choice, the five powerups and the hooks in the battle, then their rules.
using System.Collections.Generic;
using System.Linq;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Effects;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Spawning;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.Breakdown;
using MITETOR.Unity.SushiSlap.CameraEffects;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class PowerupTests
	{
		/// <summary>
		/// A fixed order used by the Select assertions below: their expected arrays line up with it
		/// index by index.
		/// </summary>
		static readonly AbilityType[] Five = { AbilityType.Blowfish, AbilityType.Krunchy, AbilityType.Mochi, AbilityType.SushiMaker, AbilityType.Volcano };

		/// <summary>
		/// Builds a veteran save with the given rank set for each listed powerup.
		/// </summary>
		static GameData Ranked(params (AbilityType type, int rank)[] ranks)
			=> World.Veteran(d => { foreach (var (type, rank) in ranks) d.ChangePowerupRank(type, rank); });

		static AbilityType Shown(string side) => (AbilityType)GameObject.Find(side + " Powerup Selection").GetComponent<PowerupSelection>().powerupType;

		/// <summary>The battle's sushi stage with the powerup at that rank chosen on the left, and the placed powerup.</summary>
		static (Player.Session, T) Armed<T>(AbilityType type, int rank) where T : Powerup
		{
			GameData save = Ranked((type, rank));
			// Presetting the left powerup makes the selection open on it, so Confirm places it
			// without any arrow taps.
			save.leftPowerup = type;
			var s = World.Battle(save);
			s.Tap("Confirm Button");
			s.Wait(1f);
			return (s, World.Find<T>());
		}

		/// <summary>
		/// Distance from the world origin, which the push-back tests compare against each powerup's
		/// Radius.
		/// </summary>
		static float FromPanpan(Enemy e) => e.transform.position.magnitude;

		static float Stride(Player.Session s, Enemy e)
		{
			Vector3 from = e.transform.position;
			s.Step();
			return (e.transform.position - from).magnitude;
		}

		[Fact]
		public void ArrowsOfferNoneAndRankedPowerupsNotShownOppositeAndConfirmPlacesThem()
		{
			var s = World.Battle(Ranked((AbilityType.Blowfish, 1), (AbilityType.Mochi, 2)));
			var seen = new List<(AbilityType, AbilityType)> { (Shown("Left"), Shown("Right")) };
			foreach (string arrow in new[] { "Left Selection Next", "Left Selection Next", "Right Selection Next", "Right Selection Next",
				"Left Selection Previous", "Right Selection Next" })
			{
				s.Tap(arrow + " Arrow");
				seen.Add((Shown("Left"), Shown("Right")));
			}
			var (B, M, N) = (AbilityType.Blowfish, AbilityType.Mochi, AbilityType.None);
			// Trace: Left Next goes None → Blowfish → Mochi; Right Next gives Blowfish, then skips
			// Mochi (held on the left) and wraps to None; Left Previous steps back to Blowfish;
			// Right Next now reaches Mochi. Unranked powerups never appear.
			Assert.Equal(new[] { (N, N), (B, N), (M, N), (M, B), (M, N), (B, N), (B, M) }, seen);
			Assert.True(GameObject.Find("Right Mochi Image").activeSelf);
			Animator selection = GameObject.Find("Powerup Selection").GetComponent<Animator>();
			s.Tap("Confirm Button");
			s.Wait(1f);
			Assert.Equal((true, false, Manager.Stages.Sushi), (selection.GetBool("Confirmed"), selection.gameObject.activeSelf, World.Find<Manager>().stage));
			// The left choice is placed at x −5 and the right choice at x 5, both under the World
			// Canvas.
			Assert.Equal((new Vector3(-5, 3.5f, 0), new Vector3(5, 3.5f, 0), "World Canvas"),
				(World.Find<Blowfish>().transform.position, World.Find<Mochi>().transform.position, World.Find<Mochi>().transform.parent.name));
			World.ResetGameStatics();
			Assert.Equal((B, M), (GamePersistenceUtil.currentGameData.leftPowerup, GamePersistenceUtil.currentGameData.rightPowerup));
		}

		[Fact]
		public void BlowfishPushesBackAndStunsTheEnemiesWithinItsRadius()
		{
			var (s, blowfish) = Armed<Blowfish>(AbilityType.Blowfish, 1);
			World.MakeSushi(s);
			// Half a unit inside the radius, so the enemy is clearly within reach when the
			// blowfish fires.
			Enemy enemy = World.OnScreenEnemy(s, e => FromPanpan(e) < Blowfish.Radius - 0.5f);
			s.Tap(blowfish.name);
			Assert.True(Blowfish.Activated && GameObject.Find("Blowfish Effect") != null);
			s.Wait(0.3f);
			// After 0.3 s the enemy is stunned and pushed past the radius.
			Assert.True(enemy.paused && FromPanpan(enemy) > Blowfish.Radius);
			s.Wait(Blowfish.Duration);
			Assert.False(Blowfish.Activated || GameObject.Find("Blowfish Effect") != null);
		}

		[Fact]
		public void ADuplicatePowerupIsDestroyedAndTheFirstStaysTheInstance()
		{
			var (s, blowfish) = Armed<Blowfish>(AbilityType.Blowfish, 1);
			Kraken kraken = new GameObject("Kraken").AddComponent<Kraken>();
			s.Step();
			Object.Instantiate(blowfish.gameObject);
			Object.Instantiate(kraken.gameObject);
			s.Wait(0.1f);
			Assert.Equal((blowfish, kraken), (Blowfish.instance, Kraken.instance));
		}

		[Fact]
		public void ElectricityTakesItsInteractionAndArcsOnlyToOthers()
		{
			World.Start("Loading");
			var own = new GameObject("Enemy").AddComponent<PowerupInteraction>();
			own.Activate();
			GameObject spark = new GameObject("Electricity");
			// Created inactive so the links and arcs are set before the component's activation
			// runs; the assertion shows that activation keeps them.
			spark.SetActive(false);
			var electricity = spark.AddComponent<Electricity>();
			electricity.powerupInteraction = own;
			own.electricity = electricity;
			electricity.arcs = 1;
			spark.SetActive(true);
			Assert.Equal((own, 1), (electricity.powerupInteraction, electricity.arcs));
		}

		[Fact]
		public void KrunchyDamagesAndKnocksBackEveryEnemyAndIsReusableAfterItsCooldown()
		{
			var (s, krunchy) = Armed<Krunchy>(AbilityType.Krunchy, 4);
			var fill = krunchy.image.GetComponent<Image>();
			World.MakeSushi(s);
			World.OnScreenEnemy(s);
			s.Wait(1.5f);
			// Only enemies taking part in the fight are kept: tutorial enemies and those with a
			// disabled collider are left out.
			var enemies = Object.FindObjectsOfType<Enemy>().Where(e => !(e is TutorialEnemy) && e.collider.enabled).ToList();
			var healths = enemies.Select(e => e.health).ToList();
			s.Tap(krunchy.name);
			// On the tap the roll appears, the powerup is marked used, and its cooldown fill drops
			// to near 0.
			Assert.True(GameObject.Find("Krunchy Roll 2") != null && krunchy.used && fill.fillAmount < 0.01f);
			for (int i = 0; i < 3; i++) s.Step();
			var before = enemies.Select(e => (e.health, FromPanpan(e))).ToList();
			// Three steps in, the roll has not yet hit anyone.
			Assert.Equal(healths, before.Select(b => b.health));
			for (int i = 0; i < 3; i++) s.Step();
			// Three steps later every enemy has lost exactly 1 health and is either dead or
			// farther from the origin than before.
			Assert.All(enemies.Zip(before), p => Assert.True(p.First.health == p.Second.health - 1 && (p.First.dead || FromPanpan(p.First) > p.Second.Item2)));
			s.Wait(Krunchy.Cooldown / 2);
			// Halfway through the cooldown the fill is back to 0.5, to one decimal.
			Assert.Equal(0.5f, fill.fillAmount, 1);
			Assert.Null(GameObject.Find("Krunchy Effect"));
			s.Wait(Krunchy.Cooldown / 2);
			// After the full cooldown the powerup is unused and full again, and a second tap fires
			// it.
			Assert.Equal((false, 1f), (krunchy.used, fill.fillAmount));
			s.Tap(krunchy.name);
			Assert.True(krunchy.used);
		}

		[Fact]
		public void MochiSlowsTheEnemiesWithColdBreathsAndRampsItsFrostUpAndDown()
		{
			var (s, mochi) = Armed<Mochi>(AbilityType.Mochi, 1);
			World.MakeSushi(s);
			Enemy enemy = World.OnScreenEnemy(s);
			float stride = Stride(s, enemy);
			s.Tap(mochi.name);
			// The step after the tap already moves the enemy SpeedPercentage of its earlier
			// stride.
			Assert.Equal(Mochi.SpeedPercentage * stride, Stride(s, enemy), 3);
			Assert.True(enemy.powerupInteraction.coldBreaths[0].GetComponent<ParticleSystem>().isPlaying);
			// The frost material is what the camera's SimpleBlit now renders with.
			Assert.Same(mochi.frost, Camera.main.GetComponent<SimpleBlit>().TransitionMaterial);
			Animator effect = GameObject.Find("Mochi Effect").GetComponent<Animator>();
			s.Wait(1f);
			Assert.Equal(mochi.maxBlitIndex, mochi.frost.GetFloat("_Cutoff"), 3);
			s.Wait(Mochi.Duration - 1f);
			// At Duration after the tap, Enemy.MochiSpeedPercentage is back to 1 and the effect is
			// fading out.
			Assert.Equal((1f, true), (Enemy.MochiSpeedPercentage, effect.GetBool("Fade Out")));
			Assert.DoesNotContain(PowerupInteraction.UnorderedActiveObjects, p => p.coldBreaths[0].GetComponent<ParticleSystem>().isPlaying);
			s.Wait(1f);
			Assert.Equal((0f, false), (mochi.frost.GetFloat("_Cutoff"), effect.gameObject.activeSelf));
		}

		[Fact]
		public void VolcanoBurnsTheEnemiesNearPanpanAndShakesTheCamera()
		{
			var (s, volcano) = Armed<Volcano>(AbilityType.Volcano, 1);
			World.MakeSushi(s);
			Enemy enemy = World.OnScreenEnemy(s, e => FromPanpan(e) < Volcano.Radius - 0.5f);
			float health = enemy.health;
			s.Tap(volcano.name);
			var shake = Camera.main.GetComponent<CameraShake>();
			// On the tap the camera shake is set up: the aberration takes the shake's
			// ChromaticAberration value, and the degree equals Volcano.TouchInflationDuration.
			Assert.Equal((shake.ChromaticAberration, Volcano.TouchInflationDuration), (shake.GetComponent<VignetteAndChromaticAberration>().chromaticAberration, shake.degree));
			Assert.NotNull(GameObject.Find("Volcano Effect"));
			s.Wait(1f);
			Assert.True(enemy.powerupInteraction.burning && enemy.powerupInteraction.fire.activeSelf);
			Assert.InRange(health - enemy.health, Volcano.DPS - 0.05f, Volcano.DPS + 0.05f);
			Assert.Equal(0f, shake.GetComponent<VignetteAndChromaticAberration>().chromaticAberration);
			// The total wait is 1 + (Duration − 0.9) = Duration + 0.1 s after the tap, just past
			// Duration.
			s.Wait(Volcano.Duration - 0.9f);
			Assert.False(GameObject.Find("Volcano Effect") != null || PowerupInteraction.UnorderedActiveObjects.Any(p => p.burning));
		}

		[Fact]
		public void SushiMakerMakesSushiUpToItsMaximumAndHandsItOverWhenTheSushiRunsOut()
		{
			var (s, maker) = Armed<SushiMaker>(AbilityType.SushiMaker, 5);
			Text count = maker.GetComponentInChildren<Text>();
			s.Tap(maker.name);
			Assert.Equal(Vector3.one, maker.transform.localScale);
			s.Wait(SushiMaker.Frequency * 2);
			Assert.Equal((2, "2"), (maker.sushi, count.text));
			s.Wait(SushiMaker.Frequency * SushiMaker.MaxSushi);
			// A further MaxSushi periods would make 17, but the count stops at MaxSushi, which the
			// label shows as 15.
			Assert.Equal((SushiMaker.MaxSushi, "15"), (maker.sushi, count.text));
			World.MakeSushi(s);
			for (int slaps = 0; slaps < 3; slaps++)
			{
				Enemy enemy = World.OnScreenEnemy(s, e => !e.dead);
				World.Slap(s, enemy);
				s.Wait(0.5f);
			}
			// After three slaps the manager's stock has been handed back up to MaxSushi from the
			// maker, which is left with at most 1, and its label still matches.
			Assert.Equal((SushiMaker.MaxSushi, true), (SushiManager.instance.sushi, maker.sushi <= 1 && count.text == maker.sushi.ToString()));
		}

		[Fact]
		public void AHookDraggedOntoAnEnemyCatchesItButNotAWalrusAndIsBackAfterItsCooldown()
		{
			var s = World.Battle(World.Veteran());
			s.Tap("Confirm Button");
			s.Wait(1f);
			Assert.True(Object.FindObjectsOfType<Hook>().All(h => h.entered && Mathf.Abs(h.transform.position.x) == 7.5f));
			Spawner.instance.firstEnemy = Resources.Load<GameObject>("Enemies/Enemy Walrus");
			World.MakeSushi(s);
			Enemy walrus = World.OnScreenEnemy(s);
			string side = walrus.transform.position.x < 0 ? "Left" : "Right";
			Hook hook = GameObject.Find(side + " Hook").GetComponent<Hook>();
			Vector3 rest = hook.transform.position;
			s.Drag(side + " Hook", walrus.name);
			s.Wait(0.2f);
			// The walrus is not caught: it keeps its collider, keeps moving, and the hook stays
			// armed.
			Assert.Equal((EnemyType.Walrus, true, false, true), (walrus.enemyType, walrus.collider.enabled, walrus.paused, hook.armed));
			s.Drag(side + " Hook", side + " Plate"); // the armed hook stays with its finger: park it off the lanes

			Enemy enemy = World.OnScreenEnemy(s, e => e != walrus);
			int score = BreakdownData.instance.score, scorpion = ChallengeTracker.instance.scorpion.count;
			s.Drag(side + " Hook", enemy.name);
			// The caught enemy is the only one that is paused with its collider off and is not
			// leaving.
			Enemy caught = Object.FindObjectsOfType<Enemy>().Single(e => e.paused && !e.collider.enabled && !e.leaving);
			Assert.Equal((false, hook.transform.position), (hook.armed, caught.transform.position));
			s.Wait(0.5f);
			// Half a second later the enemy is gone and the hook has pulled out to x ±10.5 on its
			// own side, beyond its ±7.5 rest.
			Assert.Equal((false, new Vector3(rest.x < 0 ? -10.5f : 10.5f, 0, 0)), (caught.gameObject.activeSelf, hook.transform.position));
			// A catch is worth 20 points, one scorpion challenge count, and one entry in the
			// breakdown for its enemy type.
			Assert.Equal((score + 20, scorpion + 1, 1), (BreakdownData.instance.score, ChallengeTracker.instance.scorpion.count,
				BreakdownData.instance.enemies[caught.enemyType]));
			s.Wait(Hook.COOLDOWN);
			Assert.Equal(rest, hook.transform.position);
		}

		// ---- rules ----

		[Fact]
		public void ChangingDownWrapsPastNoneSkippingTheOtherSidesAndUnrankedPowerups()
		{
			GameData save = Ranked((AbilityType.Blowfish, 1), (AbilityType.SushiMaker, 3), (AbilityType.Volcano, 2));
			save.rightPowerup = AbilityType.Volcano;
			World.Battle(save);
			var left = GameObject.Find("Left Powerup Selection").GetComponent<PowerupSelection>();
			var seen = new List<AbilityType>();
			for (int i = 0; i < 4; i++)
			{
				left.Change(false);
				seen.Add(Shown("Left"));
			}
			// Each downward change from None wraps to the top and skips both the right side's
			// Volcano and the unranked powerups, so only SushiMaker, Blowfish and None come round.
			Assert.Equal(new[] { AbilityType.SushiMaker, AbilityType.Blowfish, AbilityType.None, AbilityType.SushiMaker }, seen);
		}

		[Fact]
		public void RanksAndCostsComeFromTheSavedRanks()
		{
			World.Start("Loading", Ranked((AbilityType.Blowfish, 1), (AbilityType.Krunchy, 2), (AbilityType.Mochi, 3),
				(AbilityType.SushiMaker, 4), (AbilityType.Volcano, 5)));
			PowerupData data = PowerupData.instance;
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Five.Select(data.GetRank));
			Assert.Equal(0, data.GetRank(AbilityType.None));
			// With ranks 1 to 5 the costs rise by 1500 per rank from 5000, and the rank-5 Volcano
			// costs 0; None has rank 0 and cost 0.
			Assert.Equal(new[] { 5000, 6500, 8000, 9500, 0 }, Five.Select(data.GetCost));
			Assert.Equal(0, data.GetCost(AbilityType.None));
		}

		[Fact]
		public void InteractionIsAffectedByAllButItsUnaffectedByList()
		{
			// No scene is booted here, so the engine and game statics are reset by hand before the
			// component is built.
			Engine.Reset();
			World.ResetGameStatics();
			var interaction = new GameObject("Enemy").AddComponent<PowerupInteraction>();
			interaction.unaffectedBy.Add(AbilityType.Mochi);
			interaction.Activate();
			// In Five's order only Mochi, the one listed in unaffectedBy, is false.
			Assert.Equal(new[] { true, true, false, true, true }, Five.Select(interaction.AffectedBy));
		}

		[Fact]
		public void WalrusBigeyeAndJawsCannotBeHooked()
		{
			Engine.Reset();
			World.ResetGameStatics();
			var enemy = new GameObject("Enemy").AddComponent<Enemy>();
			foreach (EnemyType type in System.Enum.GetValues(typeof(EnemyType)))
			{
				Player.Scenes.Set(enemy, "enemyType", type);
				// Only these three types are expected to resist the hook; every other value of the
				// enum, checked in turn, can be hooked.
				bool heavy = type == EnemyType.Walrus || type == EnemyType.Bigeye || type == EnemyType.Jaws;
				Assert.Equal(!heavy, Hook.EnemyCanBeHooked(enemy));
			}
		}
	}
}
