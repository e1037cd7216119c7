// Skins and challenges through the Player, then the challenge and skin rules.
using System.Linq;
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Spawning;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each Fact drives the real scenes through a Player session, except the rules Facts at the
    /// end, which build challenges and GameData directly; only the counted-challenge rule calls
    /// FreshGame first.
    /// </summary>
    public class SkinsAndChallengesTests
    {
        // From Loading through a tapped intro to the main menu's skin stage.
        static Player.Session OpenSkins(GameData save, string dir = null)
        {
            var s = BootTests.ToMainMenu(save, dir);
            // Checking the scene before the tap makes a failed boot show up here instead of as a
            // missing Skins Button.
            Assert.Equal("MainMenu", World.Scene);
            s.Tap("Skins Button");
            // The 1.2 s wait lets the selector's opening transition finish, since taps made during
            // a transition are ignored.
            s.Wait(1.2f);
            return s;
        }

        /// <summary>
        /// GoTo asserts that the scene became active, so a redirect or a stalled transition fails
        /// the test here.
        /// </summary>
        static void ToBattle(Player.Session s) => World.GoTo(s, "MainStageTest");

        /// <summary>
        /// Each arrow tap is followed by the same 1.2 s, so the next tap lands after the slide has
        /// ended.
        /// </summary>
        static void Arrow(Player.Session s, string side) { s.Tap(side + " Skin Arrow"); s.Wait(1.2f); }

        // The shown skin text(s), the lock text and the count if shown.
        static string Shown() => string.Join(" ", Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.GetComponent<Text>() != null)
            .Select(g => g.GetComponent<Text>().text));

        /// <summary>
        /// Browsing from Base, Left gives Scorpipan and then Ninja, and Right comes back. Wear does
        /// nothing on a locked skin and switches to an unlocked one. The choice survives a reboot
        /// from the same folder and reaches both tentacle materials and the battle animator.
        /// </summary>
        [Fact]
        public void SkinsBrowseWrapAndWearTheUnlockedOne()
        {
            // The folder is kept so that the rebooted session below reads the save that the wear
            // action wrote.
            string dir = World.NewDataDir();
            // Only Scorpipan is added to the unlocked list; Ninja is left locked to test the Wear
            // button's refusal.
            var s = OpenSkins(World.Veteran(d => d.unlockedSkins.Add(SkinType.Scorpipan)), dir);
            Assert.Equal("Base Unlockled", Shown());
            s.Tap("Left Skin Arrow");
            s.Tap("Left Skin Arrow"); // during the transition: ignored
            s.Wait(1.2f);
            Assert.Equal("Scorpipan Unlockled 0", Shown());
            Arrow(s, "Right");
            Assert.Equal("Base Unlockled", Shown());
            Arrow(s, "Left");
            Arrow(s, "Left");
            Assert.Equal("Ninja Locked 0", Shown());
            s.Tap("Wear Button");
            // Ninja is locked, so the Wear tap leaves Base as the current skin.
            Assert.Equal(SkinType.Base, GameData.current.currentSkin);
            Arrow(s, "Right");
            s.Tap("Wear Button");
            Assert.Equal(SkinType.Scorpipan, GameData.current.currentSkin);
            // Assert.Same requires the material to hold the very texture object from the array,
            // not an equal copy.
            Assert.Same(Player.Scenes.SkinTextures[(int)SkinType.Scorpipan], Player.Scenes.BattleTentacleMaterial.mainTexture);
            s.Quit();

            // No save is passed, so Start only resets statics and the game loads the skin that the
            // first session saved.
            s = World.Start("Loading", dir: dir);
            // The textures are checked in Intro, before any battle or shop scene opens, which
            // shows they are set while loading.
            s.Wait(1.5f);
            Assert.Equal("Intro", World.Scene);
            Assert.Same(Player.Scenes.SkinTextures[(int)SkinType.Scorpipan], Player.Scenes.BattleTentacleMaterial.mainTexture);
            Assert.Same(Player.Scenes.SkinTextures[(int)SkinType.Scorpipan], Player.Scenes.ShopTentacleMaterial.mainTexture);
            ToBattle(s);
            Animator panpan = World.Find<Panpan>().imageAnimator;
            Assert.Equal((5, true), (panpan.GetInteger("Skin Index"), panpan.GetBool("Decide")));
        }

        /// <summary>
        /// Leaving the selector and tapping an arrow during the exit must not keep the browsed
        /// skin. On reopening, only the worn Base is shown, and one Left tap reaches Scorpipan,
        /// shown as locked because a plain veteran unlocks nothing.
        /// </summary>
        [Fact]
        public void SkinsReopenedMidTransitionShowOnlyTheWornSkinAndBrowseAgain()
        {
            var s = OpenSkins(World.Veteran());
            Arrow(s, "Left"); // browsed, not worn
            s.Tap("Skin Selection Back Button");
            s.Wait(0.7f);
            s.Tap("Left Skin Arrow"); // the selector closes during this transition
            s.Wait(0.6f);
            s.Tap("Skins Button");
            s.Wait(1.2f);
            Assert.Equal("Base Unlockled", Shown());
            Arrow(s, "Left");
            Assert.Equal("Scorpipan Locked 0", Shown());
        }

        // Drags the hook onto the nearest hookable enemy on screen, following it.
        static void HookAnEnemy(Player.Session s, string hook)
        {
            Enemy target = null;
            // Steps up to 900 frames until a non-tutorial enemy is hookable, has its collider on
            // and stands within 6 world units of the centre.
            for (int i = 0; i < 900 && target == null; i++, s.Step())
                target = UnityEngine.Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => !(e is TutorialEnemy) && e.collider.enabled
                    && Hook.EnemyCanBeHooked(e) && Mathf.Abs(e.transform.position.x) < 6f);
            Vector2 from = s.ScreenPointOf(hook);
            // The drag starts on the hook and moves in eight steps of i/8 toward the enemy. The
            // target's screen point is recomputed each step, so a walking enemy is followed; at i
            // = 4 the finger is halfway.
            s.Step(new[] { new Touch { fingerId = 0, position = from, phase = TouchPhase.Began } });
            for (int i = 1; i <= 8; i++)
            {
                Vector2 to = Camera.main.WorldToScreenPoint(target.transform.position);
                s.Step(new[] { new Touch { fingerId = 0, position = from + (to - from) * (i / 8f), phase = TouchPhase.Moved } });
            }
            // The finger lifts on the enemy's current position so the release lands on it.
            s.Step(new[] { new Touch { fingerId = 0, position = Camera.main.WorldToScreenPoint(target.transform.position), phase = TouchPhase.Ended } });
            s.Wait(0.5f);
        }

        // Confirms the powerup choice (none) as soon as it shows.
        static void StartSushi(Player.Session s)
        {
            while (GameObject.Find("Confirm Button") == null) s.Step();
            // No powerup is picked; confirming the empty choice starts the sushi stage.
            s.Tap("Confirm Button");
            s.Wait(1f);
        }

        /// <summary>
        /// Loading from disk first means the assertion sees what was persisted, not only what is in
        /// memory; it also replaces GameData.current.
        /// </summary>
        static ChallengeRecord Saved(ChallengeType type)
        {
            GamePersistenceUtil.LoadGame();
            return GameData.current.challengeRecords[(int)type];
        }

        [Fact]
        public void ChallengesCountInBattleUnlockSkinsAndResetOnDeath()
        {
            string dir = World.NewDataDir();
            var save = World.Veteran(d => { d.tentaclesLeft = 1; for (int w = 0; w < 15; w++) d.campaignWaveScores.Add(new CampaignWaveRecord(w)); });
            var s = World.Start("Loading", save, dir);
            // One frame lets Loading's managers exist before GoTo uses
            // SceneTransitionManager.instance.
            s.Step();
            ToBattle(s);
            StartSushi(s);
            World.MakeSushi(s, 6);
            // Six combos count once toward Pancallo, and the count is already on disk.
            Assert.Equal(1, Saved(ChallengeType.Pancallo).count);
            HookAnEnemy(s, "Left Hook");
            Assert.Equal(1, Saved(ChallengeType.Scorpion).count);
            // Calling WaveEnd directly ends the wave without clearing it by play.
            Spawner.instance.WaveEnd(); // as the spawner does when the wave's deck and the lanes are empty
            s.Step();
            // One wave end counts Ninja once and completes Seaform and Diablo, which unlock their
            // skins in that order.
            Assert.Equal((1, true, true), (Saved(ChallengeType.Ninja).count, Saved(ChallengeType.Seaform).completed, Saved(ChallengeType.Diablo).completed));
            Assert.Equal(new[] { SkinType.Seaform, SkinType.Diablo }, GameData.current.unlockedSkins);

            while (World.Scene != "Breakdown") s.Step();
            ToBattle(s);
            // The manual increment shows that a death resets counts even for a challenge no
            // gameplay touches.
            ChallengeTracker.instance.superSalmon.Increment(); // nothing in the game counts it
            StartSushi(s);
            World.MakeSushi(s, 1);
            // With one combo of sushi, Panpan is left to die; up to 3600 frames are allowed.
            for (int i = 0; i < 3600 && !Panpan.instance.dead; i++) s.Step();
            s.Wait(0.5f);
            s.Tap("Game Over Button");
            GamePersistenceUtil.LoadGame();
            // After the death every count is 0 except the last record's, which holds the single
            // manual SuperSalmon increment.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 1 }, GameData.current.challengeRecords.Select(r => r.count));
            // Completed flags survive the death: the records at index 1 and 5 stay true, matching
            // Diablo and Seaform in the order checked by the agreement test.
            Assert.Equal(new[] { false, true, false, false, false, true, false }, GameData.current.challengeRecords.Select(r => r.completed));
            Assert.False(PlayerStats.instance.gameBought);
            s.Quit();

            s = OpenSkins(null, dir);
            // The reloaded record already holds 1, so this increment saves 2.
            ChallengeTracker.instance.superSalmon.Increment(); // the next run counts on from the saved count
            Assert.Equal(2, Saved(ChallengeType.SuperSalmon).count);
            // Right from Base reaches Seaform, which is now unlocked and can be worn.
            Arrow(s, "Right");
            Assert.Equal("Seaform Unlockled", Shown());
            s.Tap("Wear Button");
            Assert.Equal(SkinType.Seaform, GameData.current.currentSkin);
        }

        // Rules

        static void FreshGame()
        {
            // Statics are reset and persistence points at an empty folder, so no challenge record
            // or skin from another test is read or overwritten.
            World.ResetGameStatics();
            Application.persistentDataPath = World.NewDataDir();
        }

        /// <summary>
        /// Ninety-nine increments give progress 0.99 and no skin, and the hundredth completes the
        /// challenge. A further increment and a Reset leave the record completed at 100, and
        /// Scorpipan is listed exactly once.
        /// </summary>
        [Fact]
        public void CountedChallengeCompletesAtItsThresholdAndItsRecordThenStaysWithTheSkinAddedOnce()
        {
            FreshGame();
            var scorpion = new ScorpionChallenge();
            for (int i = 0; i < 99; i++) scorpion.Increment();
            Assert.Equal(0.99f, scorpion.progress, 4);
            Assert.False(scorpion.completed);
            Assert.False(GameData.current.IsSkinUnlocked(SkinType.Scorpipan));
            scorpion.Increment();
            Assert.True(scorpion.completed);
            scorpion.Increment();
            scorpion.Reset();
            var record = GameData.current.challengeRecords[(int)ChallengeType.Scorpion];
            Assert.True(record.completed);
            Assert.Equal(100, record.count);
            Assert.Single(GameData.current.unlockedSkins, SkinType.Scorpipan);
        }

        [Fact]
        public void UnlockedSkinAndUnlockingChallengeAgreeForEveryChallenge()
        {
            // The array must follow ChallengeType's order, since all[i] is checked against
            // (ChallengeType)i.
            Challenge[] all = { new AdblockerChallenge(), new DiabloChallenge(), new NinjaChallenge(), new PancalloChallenge(),
                new ScorpionChallenge(), new SeaformChallenge(), new SuperSalmonChallenge() };
            var records = new GameData().challengeRecords;
            for (int i = 0; i < ChallengeTracker.NumberOfChallenges; i++)
            {
                var type = (ChallengeType)i;
                Assert.Equal(type, all[i].challengeType);
                Assert.Equal(Challenge.GetUnlockedSkin(type), all[i].unlockedSkin);
                // GetUnlockingChallenge must invert GetUnlockedSkin for every challenge.
                Assert.Equal(type, Challenge.GetUnlockingChallenge(Challenge.GetUnlockedSkin(type)));
                // A new GameData's records are indexed by challenge type, which the tests above
                // rely on when they read challengeRecords[(int)type].
                Assert.Equal(type, records[i].challengeType);
            }
        }

        [Fact]
        public void BaseSkinIsAlwaysUnlockedOthersOnlyWhenListed()
        {
            var data = new GameData();
            // Base counts as unlocked without being in unlockedSkins.
            Assert.True(data.IsSkinUnlocked(SkinType.Base));
            Assert.False(data.IsSkinUnlocked(SkinType.Seaform));
            data.unlockedSkins.Add(SkinType.Seaform);
            Assert.True(data.IsSkinUnlocked(SkinType.Seaform));
        }
    }
}
