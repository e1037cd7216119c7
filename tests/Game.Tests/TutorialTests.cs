// The battle tutorial through the Player: a new game's first battle from boot to wave 0,
// then the rules: the Intro's sushi, the sushi-out path of the Slap stage, the powerup's wait.
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;
using Xunit;
using Stage = MITETOR.Unity.SushiSlap.Battle.TutorialManager.TutorialStage;

namespace Game.Tests
{
	/// <summary>
	/// The stages are checked in the order Intro, Slap, Hook, Powerup, Finished; the battle manager
	/// stays in its Tutorial stage until the tutorial hands over to Sushi.
	/// </summary>
	public class TutorialTests
	{
		/// <summary>A new game's battle, opened through the transition manager; its Intro clip played and the sushi begun.</summary>
		static Player.Session Tutorial()
		{
			// Four seconds cover the Intro clip, so the tests start with the stage still at Intro.
			var s = World.Open("MainStageTest", new GameData(), wait: 4f);
			Assert.Equal(Stage.Intro, TutorialManager.instance.stage);
			return s;
		}

		static void Slap(Player.Session s, int times)
		{
			// i % 4 cycles through the four tutorial enemies, so eight slaps hit each enemy twice.
			for (int i = 0; i < times; i++) { s.Tap("Tutorial Enemy " + i % 4); s.Wait(0.5f); }
		}

		[Fact]
		public void ANewGameBootsIntoTheTutorialWhichTeachesEachStageThenPlaysWaveZero()
		{
			var s = World.Start();
			// With no save, the boot runs as a new game; the tap at the centre of the default
			// 1920x1080 screen passes the intro.
			s.Wait(8f);
			s.Tap(new Vector2(960, 540));
			s.Wait(3.5f);
			Assert.Equal("MainStageTest", World.Scene);
			TutorialManager tutorial = TutorialManager.instance;
			SushiManager sushi = SushiManager.instance;
			Manager manager = World.Find<Manager>();
			Assert.Equal((Stage.Intro, Manager.Stages.Tutorial), (tutorial.stage, manager.stage));
			World.MakeSushi(s, 2);
			// Two combos take the Intro to Slap, with 6 sushi in stock.
			Assert.Equal((Stage.Slap, 6), (tutorial.stage, sushi.sushi));
			s.Tap("Nori");
			Assert.Equal(Ingredient.Types.Nori, sushi.current);
			s.Wait(3f);
			Assert.Equal(4, Object.FindObjectsOfType<TutorialEnemy>().Length);
			World.MakeSushi(s, 2);
			Slap(s, 8);
			// After two more combos and eight slaps the stage is still Slap with 4 sushi; one more
			// slap leaves 3 and moves to Hook, which removes the Nori button.
			Assert.Equal((Stage.Slap, 4), (tutorial.stage, sushi.sushi));
			Slap(s, 1);
			Assert.Equal((Stage.Hook, 3, null), (tutorial.stage, sushi.sushi, GameObject.Find("Nori")));
			s.Wait(3f);
			s.Drag("Left Hook", "Tutorial Enemy 0");
			s.Wait(0.5f);
			Assert.Equal(Stage.Powerup, tutorial.stage);
			s.Wait(3f);
			Assert.Equal(1, PowerupData.instance.GetRank(AbilityType.Blowfish));
			s.Tap("Blowfish(Clone)");
			Assert.Equal((Stage.Finished, true), (tutorial.stage, Blowfish.Activated));
			s.Wait(Blowfish.Duration + 3f);
			Assert.Empty(Object.FindObjectsOfType<TutorialEnemy>());
			Assert.Equal(Manager.Stages.Sushi, manager.stage);
			// Reloading shows that the tutorial's completion was saved, not only set in memory.
			GamePersistenceUtil.LoadGame();
			Assert.True(GameData.current.isBattleTutorialCompleted);
			World.MakeSushi(s, 1);
			Assert.Equal(Manager.Stages.Enemies, manager.stage);
			s.Wait(3f);
			Assert.Contains(Object.FindObjectsOfType<Enemy>(), e => e.enemyType == EnemyType.Normal);
		}

		[Fact]
		public void TheIntroNeedsMoreSushiThanOneComboGives()
		{
			Tutorial();
			SushiManager sushi = SushiManager.instance;
			// One combo's worth of sushi keeps the Intro going; one sushi more is needed to reach
			// Slap.
			sushi.AddSushi(sushi.sushiPerCombo);
			Assert.Equal(Stage.Intro, TutorialManager.instance.stage);
			sushi.AddSushi(1);
			Assert.Equal(Stage.Slap, TutorialManager.instance.stage);
		}

		[Fact]
		public void ADuplicateTutorialManagerLeavesTheFirstInPlace()
		{
			var s = Tutorial();
			TutorialManager tutorial = TutorialManager.instance;
			Object.Instantiate(tutorial.gameObject);
			// After a frame, the duplicate has not replaced the existing instance.
			s.Step();
			Assert.Equal(tutorial, TutorialManager.instance);
		}

		[Fact]
		public void RunningOutOfSushiPlaysTheReminderOnceThenMovesOnToHook()
		{
			var s = Tutorial();
			TutorialManager tutorial = TutorialManager.instance;
			Animator animation = GameObject.Find("Tutorial Animation").GetComponent<Animator>();
			World.MakeSushi(s, 2);
			s.Wait(3f);
			Slap(s, 5);
			s.Tap("Tutorial Enemy 1");
			bool reminded = false;
			// Remind is sampled over 30 frames because it may be raised only briefly.
			for (int i = 0; i < 30; i++) { s.Step(); reminded |= animation.GetBool("Remind"); }
			// With the sushi at 0 the stage stays at Slap until more sushi is made.
			Assert.Equal((true, Stage.Slap, 0), (reminded, tutorial.stage, SushiManager.instance.sushi));
			s.Wait(2f);
			World.MakeSushi(s, 1);
			Slap(s, 3);
			Assert.Equal(Stage.Hook, tutorial.stage);
		}

		[Fact]
		public void TheTutorialEndsThePowerupsDurationAfterItsUse()
		{
			var s = Tutorial();
			TutorialManager tutorial = TutorialManager.instance;
			// Setting the stage directly skips the earlier stages.
			Player.Scenes.Set(tutorial, "stage", Stage.Powerup);
			tutorial.ConfirmEndOfPowerup(4f);
			// The stage turns Finished at once. At 3.9 s the animator has not reached the Finished
			// phase, so this second call with 0 does not cut short the 4 s given first.
			tutorial.ConfirmEndOfPowerup(0f);
			Assert.Equal(Stage.Finished, tutorial.stage);
			s.Wait(3.9f);
			Assert.NotEqual((int)Stage.Finished, GameObject.Find("Tutorial Animation").GetComponent<Animator>().GetInteger("Phase"));
			s.Wait(3f);
			Assert.Equal((Manager.Stages.Sushi, true), (World.Find<Manager>().stage, GameData.current.isBattleTutorialCompleted));
		}
	}
}
