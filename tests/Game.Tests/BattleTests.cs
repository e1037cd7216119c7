// The battle through the Player: stages and the won wave, sushi, slapping, waves, Panpan's
// health, then the rules of sushi, score, wave pace and frozen enemies.
using System;
using System.Collections.Generic;
using System.Linq;
using MITETOR.Collections;
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Display;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Spawning;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.Breakdown;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class BattleTests
	{
		/// <summary>The battle after confirming the powerup choice with no powerups: the sushi stage.</summary>
		static Player.Session SushiStage(GameData save)
		{
			// World.Battle opens at the powerup stage; confirming with nothing chosen and waiting
			// one second reaches the sushi stage, as the first test below checks.
			var s = World.Battle(save);
			s.Tap("Confirm Button");
			s.Wait(1f);
			return s;
		}

		static void Until(Player.Session s, Func<bool> done, float seconds = 15f)
		{
			// done is checked before each step, so a condition that already holds costs no frame;
			// since Time.time moves only with steps, this throws TimeoutException after the given
			// game seconds (15 by default).
			for (float end = Time.time + seconds; !done(); s.Step())
				if (Time.time > end) throw new TimeoutException();
		}


		/// <summary>
		/// Reads the Wave's private enemies field by reflection to see the enemy names still to
		/// come; if that field is renamed, GetField gives null and the call throws.
		/// </summary>
		static IDeck<string> Deck() => (IDeck<string>)typeof(Wave).GetField("enemies", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.GetValue(Spawner.instance.GetComponentInChildren<Wave>());

		[Fact]
		public void AWaveFromThePlayButtonIsWonAndLeadsToTheBreakdown()
		{
			// With the veteran save, Play is expected to lead straight to the powerup stage with
			// no TutorialManager.
			var s = BootTests.ToMainMenu(World.Veteran());
			s.Tap("Level Select Button");
			s.Wait(1.2f);
			s.Tap("Play Button");
			s.Wait(1.5f);
			var manager = World.Find<Manager>();
			Assert.Equal((false, Manager.Stages.Powerup), (World.Find<TutorialManager>() != null, manager.stage));
			Assert.NotNull(GameObject.Find("Confirm Button"));
			s.Tap("Confirm Button");
			s.Wait(1f);
			Assert.Equal(Manager.Stages.Sushi, manager.stage);
			Assert.Equal((true, false), (GameObject.Find("Nori") != null, GameObject.Find("Rice") != null));
			Assert.All(Object.FindObjectsOfType<Hook>(), h => Assert.True(h.entered));
			// Five rounds of sushi are what move the manager into the Enemies stage here.
			World.MakeSushi(s, 5);
			Assert.Equal(Manager.Stages.Enemies, manager.stage);
			// Taken before the wave ends, so the check after the scene load is on this same
			// object.
			BreakdownData data = BreakdownData.instance;
			World.SlapUntilTheWaveEnds(s);
			Assert.Equal(Manager.Stages.End, manager.stage);
			Assert.True(Deck().isEmpty);
			Assert.Equal(1, ChallengeTracker.instance.ninja.count);
			Assert.Equal((1, false), (PlayerStats.instance.wave, ChallengeTracker.instance.seaform.completed));
			// Reloads the save so the check reads what was stored: wave 0 must be recorded as won.
			GamePersistenceUtil.LoadGame();
			Assert.True(GameData.current.ContainsWave(0));
			while (World.Scene == "MainStageTest") s.Step();
			Assert.Equal("Breakdown", World.Scene);
			Assert.True(data != null, "the battle's BreakdownData is kept through the load");
			Assert.Equal(9, data.enemies[EnemyType.Normal]);
		}

		[Fact]
		public void IngredientsInTurnMakeSushiUpToTheLimitAndOneAheadRestartsTheCombo()
		{
			var s = SushiStage(World.Veteran());
			GameObject noriReady = GameObject.Find("Nori Ready");
			// Clears the Nori's private idleState so the next tap covers an ingredient with no
			// idle state.
			Player.Scenes.Set(GameObject.Find("Nori").GetComponent<Ingredient>(), "idleState", null);
			SushiManager sushi = SushiManager.instance;
			BreakdownData data = BreakdownData.instance;
			s.Tap("Nori");
			s.Wait(0.1f);
			Assert.False(noriReady.activeSelf, "an ingredient without an idle state still leaves the ready state");
			s.Tap("Rice");
			s.Wait(0.1f);
			s.Tap("Protein");
			s.Wait(0.1f);
			// One Nori, Rice, Protein round gives 3 sushi, shown as "3", and 5 score.
			Assert.Equal((3, "3", 5), (sushi.sushi, GameObject.Find("Sushi Count").GetComponent<Text>().text, data.score));
			World.MakeSushi(s, 4);
			// Five rounds in all: 5 × 3 = 15 sushi and 5 × 5 = 25 score.
			Assert.Equal((15, 25, 0), (sushi.sushi, data.score, ChallengeTracker.instance.pancallo.count));
			World.MakeSushi(s);
			// A sixth round at the 15-sushi limit adds no sushi, only 2 score, and counts one
			// pancallo.
			Assert.Equal((15, 27, 1), (sushi.sushi, data.score, ChallengeTracker.instance.pancallo.count));
			s.Tap("Nori");
			Assert.Equal(Ingredient.Types.Rice, sushi.current);
			// Protein one step ahead of Rice restarts the combo at Nori and shows Protein Wrong.
			s.Tap("Protein");
			s.Step();
			Assert.Equal((Ingredient.Types.Nori, true), (sushi.current, GameObject.Find("Protein Wrong") != null));
		}

		[Fact]
		public void ASlapSpendsASushiAndHurtsOrKillsTheEnemyAndWithoutSushiNothingIsSlapped()
		{
			var s = SushiStage(World.Veteran());
			// The single round gives 3 sushi, and each slap below spends one: 3 → 2 → 1 → 0.
			World.MakeSushi(s);
			SushiManager sushi = SushiManager.instance;
			BreakdownData data = BreakdownData.instance;
			var tentacle = World.Find<Tentacle>();
			Enemy first = World.OnScreenEnemy(s, e => true);
			Assert.Equal(1f, first.health);
			World.Slap(s, first);
			Assert.True(tentacle.target == first || tentacle.targets.Contains(first));
			s.Wait(0.4f);
			// A 1-health enemy dies from one slap: one sushi spent (3 → 2), 10 score added (5 →
			// 15) and one normal enemy counted; 0.6 s later it is deactivated.
			Assert.Equal((true, true, 2, 15, 1), (first.dead, first.deathAnimator.enabled, sushi.sushi, data.score, data.enemies[EnemyType.Normal]));
			s.Wait(0.6f);
			Assert.False(first.gameObject.activeSelf);

			Enemy strong = World.OnScreenEnemy(s, e => e.health > 1);
			World.Slap(s, strong);
			float distance = strong.transform.position.magnitude;
			// Keeps the distance from the origin before each step, so when health drops, distance
			// is the position before the hitting step.
			while (strong.health > 1) { distance = strong.transform.position.magnitude; s.Step(); }
			Assert.True(strong.transform.position.magnitude > distance, "knocked back");
			// While hit, the strong enemy loses its collider and renderer; 0.6 s later it is alive
			// and both are back on.
			Assert.Equal((1, 25, false, false), (sushi.sushi, data.score, strong.collider.enabled, strong.renderer.enabled));
			s.Wait(0.6f);
			Assert.Equal((false, true, true), (strong.dead, strong.collider.enabled, strong.renderer.enabled));

			World.Slap(s, strong);
			s.Wait(0.5f);
			Assert.Equal((true, 0), (strong.dead, sushi.sushi));
			Enemy next = World.OnScreenEnemy(s, e => !e.dead);
			float health = next.health;
			World.Slap(s, next);
			// With no sushi left, the slap gives the tentacle no target and queues none, so health
			// stays the same.
			Assert.Equal((null, 0), (tentacle.target, tentacle.targets.Count));
			s.Wait(0.5f);
			Assert.Equal(health, next.health);

			World.MakeSushi(s);
			Enemy bare = World.OnScreenEnemy(s, e => !e.dead && e.health <= 1);
			// Without a death animator, the kill must still deactivate the enemy.
			bare.deathAnimator = null;
			World.Slap(s, bare);
			s.Wait(0.5f);
			Assert.False(bare.gameObject.activeSelf, "killed without a death animation");
		}

		[Fact]
		public void EnemiesComeInLanesAtTheBeatAndAGeistShifterOrThiefDoesItsPart()
		{
			var s = SushiStage(World.Veteran());
			Spawner spawner = Spawner.instance;
			// firstEnemy set before the sushi round makes the first spawn a Geist; the Shifter set
			// next becomes the first of the later spawns.
			spawner.firstEnemy = Resources.Load<GameObject>("Enemies/Enemy Geist");
			World.MakeSushi(s);
			spawner.firstEnemy = Resources.Load<GameObject>("Enemies/Enemy Shifter");
			var geist = World.Enemies().OfType<Geist>().Single();
			List<GeistClone> clones = World.Enemies().OfType<GeistClone>().ToList();
			Vector3[] points = Enumerable.Range(0, 4).Select(i => spawner.spawnerPositions.GetChild(i).position).ToArray();
			Vector3[] ghosts = clones.Select(c => c.transform.position).Append(geist.transform.position).ToArray();
			// The Geist and its clones must stand on all four spawn points, each within 0.3 units.
			Assert.Equal(4, points.Count(p => ghosts.Any(g => (g - p).magnitude < 0.3f)));
			// The Geist holds the lane its clones leave free, and the wave can't end while it lives.
			Assert.Equal(1, Enemy.Count);
			Assert.True((geist.transform.position - points[(int)geist.lane]).magnitude < 0.3f);
			// Empties the deck to see that CheckForEndOfWave does not start the ending while the
			// Geist lives, then puts the saved cards back.
			string[] rest = Deck().shallowArray;
			Deck().Clear();
			spawner.CheckForEndOfWave();
			Assert.False(spawner.ending);
			foreach (string card in rest) Deck().ShallowAdd(card, 1, false);
			var spawned = new List<(float time, Enemy enemy, float fromPoint)>();
			// For 5.5 game seconds, the Geist is slapped whenever it is within 8.4 units of x = 0;
			// each new enemy in a lane is recorded once, with its time and its distance from its
			// spawn point.
			for (float end = Time.time + 5.5f; Time.time < end;)
			{
				if (geist.health > 0 && Mathf.Abs(geist.transform.position.x) < 8.4f) World.Slap(s, geist);
				else s.Step();
				foreach (Enemy e in World.Enemies().Where(e => e != geist && e.lane < Lanes.Max && !spawned.Any(x => x.enemy == e)))
					spawned.Add((Time.time, e, (e.transform.position - points[(int)e.lane]).magnitude));
			}
			Assert.True(!geist.gameObject.activeSelf && clones.All(c => !c.gameObject.activeSelf));
			Assert.Equal(3, spawned.Count);
			Assert.IsType<Shifter>(spawned[0].enemy);
			// The last two spawns come about 1 s apart, compared to one decimal place.
			Assert.Equal(1f, spawned[2].time - spawned[1].time, 1);
			Assert.All(spawned, x => Assert.True(x.fromPoint < 0.1f));
			var shifter = (Shifter)spawned[0].enemy;
			// Once the Shifter is within 4 units of Panpan, one more step must raise
			// ShifterSpeedPercentage above 1.
			Until(s, () => (shifter.transform.position - Panpan.instance.transform.position).magnitude < 4f);
			s.Step();
			Assert.True(Enemy.ShifterSpeedPercentage > 1f);

			Enemy thief = null;
			Until(s, () => (thief = World.Enemies().FirstOrDefault(e => e.leaving)) != null);
			Assert.Equal((3, 1, true, false), (Panpan.instance.health, SushiManager.instance.sushi, thief.carriedTentacle.activeSelf, thief.collider.enabled));
			int added = 0;
			// added is overwritten each step, so after the loop it is the deck's change on the
			// step the thief went inactive: one card back.
			while (thief.gameObject.activeSelf) { int deck = Deck().shallowCount; s.Step(); added = Deck().shallowCount - deck; }
			Assert.Equal(1, added);
		}

		[Fact]
		public void EachHitCostsPanpanATentacleAndTheGameOverButtonSavesOneAndLeaves()
		{
			var s = World.Battle(World.Veteran(d => d.tentaclesLeft = 2));
			Panpan panpan = Panpan.instance;
			Func<int> tentacles = () => panpan.healthTentacles.Cast<Transform>().Count(t => t.gameObject.activeSelf);
			// A save with 2 tentacles left gives Panpan 2 health and 2 shown tentacles, counted as
			// active children of healthTentacles.
			Assert.Equal((2, 2), (panpan.health, tentacles()));
			s.Wait(1f); // the hurt shown at the start puts touches to sleep for its clip
			Assert.Equal(0f, ScreenTransitionManager.instance.materials.Max(m => m.GetFloat("_Cutoff"))); // the wipe has uncovered the battle
			s.Tap("Confirm Button");
			s.Wait(1f);
			// Six rounds pass the 15-sushi limit once, counting one pancallo.
			World.MakeSushi(s, 6);
			Assert.Equal(1, ChallengeTracker.instance.pancallo.count);
			Until(s, () => panpan.health == 1);
			Assert.Equal((1, true), (tentacles(), panpan.hurtAnimator.gameObject.activeSelf));
			// Each hit pauses every enemy that is not leaving, and they stay paused after Panpan
			// dies.
			Assert.All(World.Enemies().Where(e => !e.leaving), e => Assert.True(e.paused));
			Until(s, () => panpan.dead);
			Assert.All(World.Enemies().Where(e => !e.leaving), e => Assert.True(e.paused));
			s.Wait(1.1f);
			Assert.NotNull(GameObject.Find("Main Menu Button"));
			s.Tap("Game Over Button");
			// Game Over saves one tentacle fewer (2 → 1) in the stats and the save, resets the
			// pancallo count and stops the spawner's Spawn invokes.
			Assert.Equal((1, 1, 0), (PlayerStats.instance.tentaclesLeft, GameData.current.tentaclesLeft, ChallengeTracker.instance.pancallo.count));
			Assert.False(Spawner.instance.IsInvoking("Spawn"));
			GamePersistenceUtil.LoadGame();
			Assert.Equal(1, GameData.current.tentaclesLeft);
			s.Wait(2f);
			Assert.Equal("Shop", World.Scene);
		}

		[Fact]
		public void ADuplicatePanpanLeavesTheFirstAndTheSavedTentacles()
		{
			var s = World.Battle(World.Veteran(d => d.tentaclesLeft = 2));
			Panpan panpan = Panpan.instance;
			Object.Instantiate(panpan.gameObject);
			s.Step();
			// A second Panpan made from the first must not replace instance or change the saved
			// tentacles.
			Assert.Equal((panpan, 2), (Panpan.instance, GamePersistenceUtil.currentGameData.tentaclesLeft));
		}

		[Fact]
		public void ASlappedJawsEndsTheWave()
		{
			var s = SushiStage(World.Veteran());
			var manager = World.Find<Manager>();
			World.MakeSushi(s, 5);
			// Builds the Enemy Jaws prefab by calling Player.Scenes' private generic
			// EnemyPrefab<Jaws> by reflection, so Resources.Load can find it next.
			typeof(Player.Scenes).GetMethod("EnemyPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.MakeGenericMethod(typeof(Jaws)).Invoke(null, new object[] { "Enemy Jaws", EnemyType.Jaws, 1f, 1f, 1, 1 });
			var jaws = Object.Instantiate(Resources.Load<GameObject>("Enemies/Enemy Jaws"), new Vector3(3, 0, 0), Quaternion.identity).GetComponent<Jaws>();
			s.Step();
			World.Slap(s, jaws);
			s.Wait(1f);
			// Killing the Jaws is expected to end the wave within 1 s.
			Assert.Equal((true, Manager.Stages.End), (jaws.dead, manager.stage));
		}

		[Fact]
		public void TheMainMenuButtonAfterDeathSavesATentacleAndLeadsToTheMainMenu()
		{
			var s = World.Battle(World.Veteran(d => d.tentaclesLeft = 2));
			s.Wait(1f);
			// Two damage against two tentacles kills Panpan; Main Menu then saves one tentacle
			// fewer and leads to MainMenu.
			Panpan.instance.TakeDamage(EnemyType.Normal, 2);
			s.Wait(1f);
			s.Tap("Main Menu Button");
			s.Wait(2f);
			GamePersistenceUtil.LoadGame();
			Assert.Equal(("MainMenu", 1), (World.Scene, GameData.current.tentaclesLeft));
		}

		[Fact]
		public void CanISlapCountsQueuedAndStrikingSlapsAgainstTheSushiButAFrozenEnemyAlwaysCanBe()
		{
			World.Battle(World.Veteran());
			SushiManager sushi = SushiManager.instance;
			sushi.sushi = 2;
			// With 2 sushi, (1, false, false) may slap, but (1, true, false) and (2, false, false)
			// may not; with 0 sushi, only a true third argument allows a slap.
			Assert.Equal((true, false, false), (sushi.CanISlap(1, false, false), sushi.CanISlap(1, true, false), sushi.CanISlap(2, false, false)));
			sushi.sushi = 0;
			Assert.Equal((false, true), (sushi.CanISlap(0, false, false), sushi.CanISlap(0, false, true)));
		}

		[Fact]
		public void SlapCombosGiveSteadyAndJumpBonusesFromFourKillsAndTheScoreStopsAtZero()
		{
			var s = World.Battle(World.Veteran());
			BreakdownData data = BreakdownData.instance;
			// A combo of 7 is expected to add 4 × 10 + 2 × 25 = 90; a combo of 1 then leaves 70.
			data.SlappingCombo(7);
			Assert.Equal(4 * 10 + 2 * 25, data.score);
			data.SlappingCombo(1);
			Assert.Equal(70, data.score);
			// Two lost-health penalties from 70 stop at 0, not below.
			data.AddScore(ActionTypes.LostHealth);
			data.AddScore(ActionTypes.LostHealth);
			Assert.Equal((0, "0"), (data.score, GameObject.Find("Score").GetComponent<Text>().text));

			// Three counted slaps earn nothing after the 1.6 s wait; four earn 35 and show "x4".
			for (int i = 0; i < 3; i++) SlapCounter.instance.Increment();
			s.Wait(1.6f);
			Assert.Equal(0, data.score);
			for (int i = 0; i < 4; i++) SlapCounter.instance.Increment();
			s.Wait(1.6f);
			Assert.Equal((35, "x4"), (data.score, GameObject.Find("Slap Combo").GetComponent<Text>().text));
		}

		[Fact]
		public void PastWave15TheLastWaveComesFasterEveryTwoWaves()
		{
			// With 17 waves recorded, the Wave child is expected at index 15; its beat is the base
			// the factors below scale.
			World.Battle(World.Veteran(d => { for (int i = 0; i < 17; i++) d.campaignWaveScores.Add(new CampaignWaveRecord(i)); }));
			Spawner spawner = Spawner.instance;
			Assert.Equal(15, spawner.GetComponentInChildren<Wave>().index);
			float last = spawner.GetComponentInChildren<Wave>().beat;
			// The beat factor is 0.95 at wave 16 and 0.95³ = 0.857375 at wave 20; the speed
			// multiplier is 1.05 at wave 17 and 1.1 at wave 20; each member is compared within
			// 1e-4.
			foreach (var (wave, beat, speed) in new[] { (15, 1f, 1f), (16, 0.95f, 1f), (17, 0.95f, 1.05f), (20, 0.857375f, 1.1f) })
			{
				PlayerStats.instance.wave = wave;
				Assert.Equal((beat * last, speed), (spawner.beat, spawner.enemySpeedMultiplier), (a, b) => Mathf.Abs(a.Item1 - b.Item1) < 1e-4f && Mathf.Abs(a.Item2 - b.Item2) < 1e-4f);
			}
		}

		[Fact]
		public void AFrozenEnemyShattersAtTheSlapWithoutSpendingSushi()
		{
			var s = SushiStage(World.Veteran());
			World.MakeSushi(s);
			Enemy enemy = World.OnScreenEnemy(s, e => true);
			enemy.powerupInteraction.Freeze();
			// Freezes the enemy, then deals the tentacle's damage from its tip directly instead of
			// slapping.
			enemy.TakeDamage(Tentacle.DAMAGE, World.Find<Tentacle>().tip.gameObject);
			BreakdownData data = BreakdownData.instance;
			// The sushi stays at 3, the score is 5 for the round plus 15 for the shatter, and the
			// enemy is gone at once.
			Assert.Equal((3, 5 + 15, 1, false), (SushiManager.instance.sushi, data.score, data.enemies[EnemyType.Normal], enemy.gameObject.activeSelf));
		}
	}
}
