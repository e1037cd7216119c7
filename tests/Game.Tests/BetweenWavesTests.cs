// Between waves through the Player: the breakdown chest, the store, the power reset, tentacle
// regeneration and the gold particles, then their rules.
using System.Linq;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.Breakdown;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using StoreManager = MITETOR.Unity.SushiSlap.Store.Manager;

namespace Game.Tests
{
	public class BetweenWavesTests
	{
		/// <summary>What the game last saved (read back with its own loader).</summary>
		static GameData Saved() { GamePersistenceUtil.LoadGame(); return GameData.current; }

		/// <summary>
		/// Debug writes every log line into Engine.Log, so the number of lines with this text
		/// counts the ads shown so far; tests compare it before and after an action.
		/// </summary>
		static int Ads() => Engine.Log.Count(l => l.Contains("Advertisement shown"));

		/// <summary>
		/// Throws when no object of that name is found or it has no Text.
		/// </summary>
		static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

		static bool Active(string name) => GameObject.Find(name) != null;

		static Player.Session Open(string scene, GameData save, System.Action before = null) => World.Open(scene, save, before, 2f);

		/// <summary>Confirms no powerups and slaps the nearest enemy until the wave is won; returns the wave's score.</summary>
		static int Win(Player.Session s)
		{
			s.Tap("Confirm Button");
			s.Wait(1);
			World.SlapUntilTheWaveEnds(s);
			// Fails here, before the score is read, if the wave did not reach End.
			Assert.Equal(Manager.Stages.End, World.Find<Manager>().stage);
			return BreakdownData.instance.score;
		}

		/// <summary>Loading, then the breakdown as a won battle leaves it: its BreakdownData, the wave recorded.</summary>
		static Player.Session Breakdown(GameData save, int score, int? wave = null)
		{
			// Starts at Loading and steps once before PlayerStats is used; the BreakdownData gets
			// its private scoreText and slappedEnemyScore, so one SlappedEnemy action scores the
			// given amount.
			var s = World.Start("Loading", save);
			s.Step();
			// A null wave keeps the current wave.
			PlayerStats.instance.wave = wave ?? PlayerStats.instance.wave;
			var data = Player.Scenes.Add<BreakdownData>(new GameObject("Breakdown Data"), "scoreText", new GameObject("Score").AddComponent<Text>(), "slappedEnemyScore", score);
			data.AddScore(ActionTypes.SlappedEnemy);
			// The wave is recorded only if absent, and before the counter moves on, so data.wave
			// is the wave just played.
			if (!GameData.current.ContainsWave(data.wave)) GameData.current.campaignWaveScores.Add(new CampaignWaveRecord(data.wave));
			PlayerStats.instance.wave++;
			SceneTransitionManager.instance.state = SceneTransitionManager.States.Battle;
			World.GoTo(s, "Breakdown");
			return s;
		}

		[Fact]
		public void TheChestCountsANewlyWonWave()
		{
			var s = Open("MainStageTest", World.Veteran(d => d.score = 500));
			int score = Win(s);
			Assert.True(score > 0);
			while (World.Scene != "Breakdown") s.Step();
			s.Step();
			// The breakdown shows the wave's score and the 500 already saved plus it; the save
			// also holds the wave 0 high score and one golden sushi.
			Assert.Equal("x " + score, Text("Gold This Wave"));
			Assert.Equal("x " + (500 + score), Text("Total Gold"));
			GameData saved = Saved();
			Assert.Equal((500 + score, score, 1), (saved.score, saved.GetWaveHighScore(0), saved.goldenSushiCount));
			Assert.Equal(500 + score, PlayerStats.instance.score);

			Animator chest = GameObject.Find("Chest").GetComponent<Animator>();
			// The chest arrives marked from battle and closed; after 1.1 s a tap opens it.
			Assert.True(chest.GetBool("From Battle") && !chest.GetBool("Opened"));
			s.Wait(1.1f); // the chest opens once it has fallen
			s.Tap("Chest");
			Assert.True(chest.GetBool("Opened"));
			int ads = Ads();
			// Continue shows exactly one ad, and one second later the scene is the Shop.
			s.Tap("Continue Button");
			Assert.Equal(ads + 1, Ads());
			s.Wait(1);
			Assert.Equal("Shop", World.Scene);
		}

		[Fact]
		public void TheStoreUpgradesAPowerup()
		{
			// 2 golden sushi and Krunchy at rank 1, entered from the main menu through Powerups
			// and Shop.
			var s = Open("MainMenu", World.Veteran(d => { d.goldenSushiCount = 2; d.ChangePowerupRank(AbilityType.Krunchy, 1); }));
			s.Tap("Powerups Button");
			s.Wait(1);
			s.Tap("Shop Button");
			s.Wait(2);
			Assert.Equal("Shop", World.Scene);
			var manager = World.Find<StoreManager>();
			Assert.Equal(StoreManager.States.Selection, manager.state);
			Assert.True(GameObject.Find("Selection Screen").GetComponent<Animator>().GetBool("Tutorial"));
			Assert.True(Active("Krunchy Purchased") && !Active("Krunchy Not Purchased"));
			Assert.True(Active("Blowfish Not Purchased") && !Active("Blowfish Purchased"));
			// The bought icon's idle animation is switched on, then off, at the idle wait.
			Animator idle = GameObject.Find("Krunchy Purchased").GetComponent<Animator>();
			// The loop stops at 10 game seconds on its own, so a missing switch fails the assert
			// below instead of hanging.
			for (float end = Time.time + 10; !idle.GetBool("Active") && Time.time < end; s.Step()) { }
			Assert.True(idle.GetBool("Active"));
			s.Wait(0.1f);
			Assert.False(idle.GetBool("Active"));

			s.Tap("Krunchy Icon");
			s.Wait(1.2f);
			Assert.Equal(StoreManager.States.Upgrade, manager.state);
			Assert.True(Active("Krunchy Prop") && !Active("Blowfish Prop"));
			// Rank signs 1 to 5 light up to the current rank: only sign 1 at rank 1.
			Assert.Equal(new[] { true, false, false, false, false }, Enumerable.Range(1, 5).Select(i => GameObject.Find("Rank Sign " + i).GetComponent<Animator>().GetBool("Active")));
			// Opening the upgrade screen is expected to save the shop tutorial as done.
			Assert.Equal(("x 5000", "x 0", "2"), (Text("Cost"), Text("Total Money"), Text("Golden Sushi")));
			Assert.True(Saved().isShopTutorialCompleted);
			Assert.True(Active("Krunchy Rank 1 Particles"));

			s.Tap("Upgrade Button");
			s.Wait(1.2f);
			GameData saved = Saved();
			// One upgrade spends a golden sushi (2 → 1) and puts Krunchy at rank 2 in the save and
			// PowerupData; the sign, sprite and particles follow.
			Assert.Equal((1, 2, 2), (saved.goldenSushiCount, saved.abilityRanks[(int)AbilityType.Krunchy].rank, PowerupData.instance.GetRank(AbilityType.Krunchy)));
			Assert.True(GameObject.Find("Rank Sign 2").GetComponent<Animator>().GetBool("Active"));
			Assert.Equal("KrunchyRank2", GameObject.Find("Upgrade Menu").GetComponent<SpriteRenderer>().sprite.name);
			Assert.True(Active("Krunchy Rank 2 Particles") && !Active("Krunchy Rank 1 Particles"));

			// The first Back returns to Selection, the second to MainMenu.
			s.Tap("Back Button");
			s.Wait(1.5f);
			Assert.Equal(StoreManager.States.Selection, manager.state);
			s.Tap("Back Button");
			s.Wait(1);
			Assert.Equal("MainMenu", World.Scene);
		}

		[Fact]
		public void PowerResetRefundsEveryRank()
		{
			// Refunding ranks 2 + 0 + 3 + 0 + 1 = 6 on top of the 1 golden sushi held gives 7.
			int[] ranks = { 2, 0, 3, 0, 1 };
			var s = Open("Shop", World.Veteran(d =>
			{
				for (int i = 0; i < 5; i++) d.ChangePowerupRank((AbilityType)i, ranks[i]);
				d.goldenSushiCount = 1;
				d.leftPowerup = AbilityType.Mochi;
				d.rightPowerup = AbilityType.Blowfish;
			}));
			s.Tap("Power Reset");
			GameData saved = Saved();
			Assert.Equal(7, saved.goldenSushiCount);
			Assert.All(saved.abilityRanks, r => Assert.Equal(0, r.rank));
			Assert.Equal((AbilityType.None, AbilityType.None), (saved.leftPowerup, saved.rightPowerup));
			Assert.Equal(new[] { AbilityType.None, AbilityType.None }, PowerupData.instance.playerPowerups);
			// The reset also clears both equipped powerups and swaps the touch prompt for its
			// effect.
			Assert.True(Active("Power Reset Effect") && !Active("Power Reset Touch"));

			int ads = Ads();
			// 2 s later the effect is gone, one ad has shown and the collider is off; 1 s more
			// turns it back on.
			s.Wait(2);
			Assert.False(Active("Power Reset Effect"));
			Assert.Equal(ads + 1, Ads());
			Assert.False(GameObject.Find("Power Reset").GetComponent<BoxCollider2D>().enabled);
			s.Wait(1);
			Assert.True(GameObject.Find("Power Reset").GetComponent<BoxCollider2D>().enabled && Active("Power Reset Touch"));
		}

		[Fact]
		public void RedemptionAndTheStoreButtonsRegenerateTheTentacles()
		{
			var s = Open("MainStageTest", World.Veteran(d => d.tentaclesLeft = 1));
			s.Tap("Confirm Button");
			s.Wait(1);
			// Makes sushi whenever none is left until Panpan dies; there is no timeout.
			while (!Panpan.instance.dead) { if (SushiManager.instance.sushi < 1) World.MakeSushi(s); s.Wait(0.5f); }
			s.Wait(0.5f);
			int ads = Ads();
			s.Tap("Redemption Button");
			s.Wait(2);
			// Redemption shows one ad and restores 4 tentacles in the stats and the save; 2 s
			// later Panpan is alive and both redemption flags are set.
			Assert.Equal((ads + 1, 4, 4), (Ads(), PlayerStats.instance.tentaclesLeft, Saved().tentaclesLeft));
			s.Wait(2);
			Assert.False(Panpan.instance.dead);
			Assert.True(PlayerStats.instance.redemptionFlag && Manager.IsRedepmtion);
			s.Wait(0.5f);
			Win(s);
			// Winning the redeemed wave clears both flags and keeps 4 tentacles saved.
			Assert.False(PlayerStats.instance.redemptionFlag || Manager.IsRedepmtion);
			Assert.Equal(4, Saved().tentaclesLeft);

			while (World.Scene != "Breakdown") s.Step();
			s.Tap("Continue Button");
			s.Wait(2);
			ads = Ads();
			// Each of the three actions, two buttons and a message to PlayerStats, must restore 4
			// tentacles; together they show one ad and leave gameBought false.
			foreach (string action in new[] { "tap Regenerate Button", "tap Tentacle Reset Button", "send PlayerStats OnAction 7" })
			{
				// Resets both the save and the stats to 2 so each action is checked on its own.
				GameData.current.tentaclesLeft = PlayerStats.instance.tentaclesLeft = 2;
				s.Execute(action);
				Assert.Equal((4, 4), (PlayerStats.instance.tentaclesLeft, Saved().tentaclesLeft));
			}
			Assert.Equal(ads + 1, Ads());
			Assert.False(PlayerStats.instance.gameBought);
		}

		[Fact]
		public void AttractorsPullEachLiveParticle()
		{
			var s = Open("Breakdown", World.Veteran());
			Vector3 target = GameObject.Find("Total Gold").transform.position;
			// Replaces a named system's particles with ones at the given points.
			ParticleSystem Put(string name, params Vector3[] at)
			{
				var ps = GameObject.Find(name).GetComponent<ParticleSystem>();
				ps.SetParticles(at.Select(p => new ParticleSystem.Particle { position = p }).ToArray(), at.Length);
				return ps;
			}
			Vector3 a = new Vector3(-6, -3, 0), b = new Vector3(2, 1, 0);
			var linear = Put("Linear Gold Particles", a);
			var move = Put("Move Gold Particles", a);
			var self = Put("Self Gold Particles", a, b);
			var spherical = Put("Spherical Gold Particles", a);
			s.Step();
			// One frame's pull is 5 × Frame: the fraction for the lerps and the distance for
			// MoveTowards.
			float step = 5f * Player.Session.Frame;
			// Reads the first two particles; index 1 matters only for the self system, which holds
			// two.
			Vector3 At(ParticleSystem ps, int i = 0) { var p = new ParticleSystem.Particle[2]; ps.GetParticles(p); return p[i].position; }
			Assert.True(Vector3.LerpUnclamped(a, target, step) == At(linear));
			Assert.True(Vector3.MoveTowards(a, target, step) == At(move));
			// A self-attracted particle heads for the next live particle, b, not for the target.
			Assert.True(Vector3.SlerpUnclamped(a, b, step) == At(self));
			Assert.True(b == At(self, 1));  // the last live particle has no neighbour to chase
			Assert.True(Vector3.SlerpUnclamped(a, target, step) == At(spherical));
		}

		// ---- rules ----

		[Fact]
		public void AReplayedWaveKeepsTheHigherScoreAndGivesNoGoldenSushi()
		{
			// Wave 0 was saved at 70 and is replayed for 40: gold grows to 540, the high score
			// stays 70 and no golden sushi is given.
			Breakdown(World.Veteran(d => { d.score = 500; d.campaignWaveScores.Add(new CampaignWaveRecord(0, 70)); }), 40, wave: 0);
			GameData saved = Saved();
			Assert.Equal((540, 70, 0), (saved.score, saved.GetWaveHighScore(0), saved.goldenSushiCount));
			Assert.Equal(("x 70", "x 540"), (Text("Gold This Wave"), Text("Total Gold")));
			// A replayed wave does not mark the chest as from battle.
			Assert.False(GameObject.Find("Chest").GetComponent<Animator>().GetBool("From Battle"));
		}

		[Fact]
		public void UpgradeButtonRefusesAtRankFiveWithoutGoldenSushiAndWhileUpgrading()
		{
			var s = Open("Shop", World.Veteran(d => { d.goldenSushiCount = 2; d.ChangePowerupRank(AbilityType.Volcano, 5); }));
			s.Tap("Volcano Icon");
			s.Wait(1.2f);
			s.Tap("Upgrade Button");
			s.Wait(1.2f);
			// At rank 5 the upgrade is refused and the 2 golden sushi stay.
			Assert.Equal((2, 5), (Saved().goldenSushiCount, PowerupData.instance.GetRank(AbilityType.Volcano)));

			s.Tap("Back Button");
			s.Wait(1.5f);
			s.Tap("Mochi Icon");
			s.Wait(1.2f);
			s.Tap("Upgrade Button");
			// A second tap while an upgrade runs is refused; two upgrades spend both golden sushi
			// and leave Mochi at rank 2.
			s.Tap("Upgrade Button");
			s.Wait(1.2f);
			s.Tap("Upgrade Button");
			s.Wait(1.2f);
			Assert.Equal((0, 2), (Saved().goldenSushiCount, PowerupData.instance.GetRank(AbilityType.Mochi)));
			// With no golden sushi left, the upgrade changes nothing.
			s.Tap("Upgrade Button");
			s.Wait(1.2f);
			Assert.Equal((0, 2), (Saved().goldenSushiCount, PowerupData.instance.GetRank(AbilityType.Mochi)));
		}

		[Fact]
		public void ABattleStartedWithTheRedemptionFlagAlreadySetIsNoNewRedemption()
		{
			// The before hook sets the redemption flag and IsRedepmtion ahead of the battle; the
			// battle keeps the flag but clears IsRedepmtion.
			Open("MainStageTest", World.Veteran(), () => { PlayerStats.instance.SetRedemptionFlag(); Manager.IsRedepmtion = true; });
			Assert.True(PlayerStats.instance.redemptionFlag);
			Assert.False(Manager.IsRedepmtion);
		}

		[Fact]
		public void RankUpCapsAtFive()
		{
			World.Start("Loading", World.Veteran(d => d.ChangePowerupRank(AbilityType.Mochi, 4)));
			// From rank 4, two rank-ups stop at 5, both in PowerupData and in the save.
			PowerupData.instance.RankUp(AbilityType.Mochi);
			PowerupData.instance.RankUp(AbilityType.Mochi);
			Assert.Equal((5, 5), (PowerupData.instance.GetRank(AbilityType.Mochi), Saved().abilityRanks[(int)AbilityType.Mochi].rank));
		}
	}
}
