/*
 * Drives one battle through the stages Start, Tutorial, Powerup, Sushi, Enemies and End by
 * incrementing stage and dispatching to the matching start method. Start prepares state and
 * schedules the first advance. After that, other components end a stage through EndStage, which
 * advances only when they name the current stage. The End stage settles the result: it updates
 * challenges and tentacle counts, records and saves the wave, bumps the wave number and loads
 * nextScene. IsRedepmtion is static, so its value persists across scene loads.
 */
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using System.Collections.Generic;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle
{
    public class Manager : MonoBehaviour
    {
        public static bool IsRedepmtion = false;

        public Dictionary<AbilityType, GameObject> powerupEffects { get; private set; }
        public enum Stages
        {
            Start,
            Tutorial,
            Powerup,
            Sushi,
            Enemies,
            End
        }
        public Stages stage { get; private set; }

        [SerializeField]
        private string nextScene;

        [SerializeField]
        private AnimationClip sampleHurtAnimation;

        [SerializeField]
        private Hook[] hooks = new Hook[2];

        public bool ninja { get; set; }

        private PowerupSelectionManager _powerupSelection;
        private PowerupSelectionManager powerupSelection
        {
            get
            {
                if (_powerupSelection == null)
                {
                    _powerupSelection = FindObjectOfType<PowerupSelectionManager>();
                }
                return _powerupSelection;
            }
        }
        private SushiManager sushiManager { get { return SushiManager.instance; } }
        private Spawning.Spawner spawner { get { return Spawning.Spawner.instance; } }
        private TutorialManager tutorial { get { return TutorialManager.instance; } }

        void Start()
        {
            // The persistent flag is set the first time IsRedepmtion is seen; if the flag was
            // already set, IsRedepmtion is cleared so this battle's End stage takes the normal
            // path.
            if (!PlayerStats.instance.redemptionFlag && IsRedepmtion)
            {
                PlayerStats.instance.SetRedemptionFlag();
            }
            else if (PlayerStats.instance.redemptionFlag)
            {
                IsRedepmtion = false;
            }

            ninja = true;

            powerupEffects = new Dictionary<AbilityType, GameObject>();
            // Walks every AbilityType from Blowfish to Volcano inclusive by enum order; a missing
            // effect object is still stored as null, so each of those types has a key.
            for (AbilityType iType = AbilityType.Blowfish; iType <= AbilityType.Volcano; iType++)
            {
                GameObject newEffect = GameObject.FindWithTag(iType.ToString() + " Effect");
                powerupEffects.Add(iType, newEffect);
                if (newEffect != null)
                    powerupEffects[iType].SetActive(false);
            }

            // Waits one hurt-animation length when the player arrives with fewer tentacles than
            // Panpan.HEALTH, otherwise about two frames, before moving from Start, the enum
            // default, to Tutorial.
            Invoke("StartNextStage", (PlayerStats.instance.tentaclesLeft < Panpan.HEALTH) ? sampleHurtAnimation.length : Time.deltaTime * 2); //adjust this to match any animations that should precede the tutorial manager
        }

        private void StartNextStage()
        {
            stage++;
            StartStage(stage);
        }

        /// <summary>Starts battle stage</summary>
        private void StartStage(Stages stage)
        {
            switch (stage)
            {
                case Stages.Tutorial:
                    // An already completed tutorial is removed and skipped by advancing at once,
                    // which lands on the Powerup stage.
                    if (GameData.current.isBattleTutorialCompleted)
                    {
                        tutorial.Remove();
                        StartNextStage();
                    }
                    else
                    {
                        StartTutorialStage();
                    }
                    break;

                case Stages.Powerup:
                    StartPowerupStage();
                    break;

                case Stages.Sushi:
                    StartSushiStage();
                    break;

                case Stages.Enemies:
                    StartEnemiesStage();
                    break;

                case Stages.End:
                    StartEndStage();
                    break;
            }
        }

        public void StartTutorialStage()
        {
            tutorial.Begin();
        }

        public void StartPowerupStage()
        {
            powerupSelection.StartAnimation();
        }

        public void StartSushiStage()
        {
            sushiManager.Begin();
            foreach (Hook hook in hooks)
            {
                hook.Activate();
            }
        }

        public void StartEnemiesStage()
        {
            spawner.gameObject.SetActive(true);
            spawner.WaveStart();
        }

        public void StartEndStage()
        {
            // ninja is set true in Start, and the challenge is incremented only if it is still
            // true here.
            if (ninja)
            {
                ChallengeTracker.instance.ninja.Increment();
            }

            // A normal win stores the surviving health as tentaclesLeft unless Panpan died; a
            // redemption run clears the static flag and regenerates tentacles instead.
            if (!IsRedepmtion)
            {
                if (!Panpan.instance.dead)
                {
                    PlayerStats.instance.tentaclesLeft = Panpan.instance.health;
                }
            }
            else
            {
                IsRedepmtion = false;
                PlayerStats.instance.RegenerateTentacles();
            }

            // The wave record is added only once per wave number, using the wave before it is
            // incremented below.
            if (!GamePersistenceUtil.currentGameData.ContainsWave(PlayerStats.instance.wave))
                GamePersistenceUtil.currentGameData.campaignWaveScores.Add(new CampaignWaveRecord(PlayerStats.instance.wave));

            // Wave 15 and later count toward seaform, and also toward diablo when both powerup
            // slots are None.
            if (PlayerStats.instance.wave >= 15)
            {
                ChallengeTracker.instance.seaform.Increment();

                if (PowerupData.instance.playerPowerups[0] == AbilityType.None && PowerupData.instance.playerPowerups[1] == AbilityType.None)
                    ChallengeTracker.instance.diablo.Increment();
            }

            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (System.Exception e)
            {
                Devlog.Append("Error encountered when recording wave win...");
                Devlog.Append(e.Message);
                throw e;
            }

            // The wave counter and each challenge's NextWave advance only after the save returns;
            // a save exception is logged and rethrown, so they are left untouched.
            PlayerStats.instance.wave++;

            foreach (Challenge challenge in ChallengeTracker.instance.challenges)
            {
                challenge.NextWave();
            }

            StartCoroutine(SceneTransitionManager.instance.GoToScene(nextScene, false)); //courtesy of SceneButton.cs, which performs largely the same function.
        }

        /// <summary>Ends battle stage</summary>
        public void EndStage(Stages stage)
        {
            // Calls for a stage other than the current one, or for End, are ignored; ending the
            // tutorial jumps straight to Sushi, skipping the Powerup stage.
            if (this.stage == stage && stage < Stages.End)
            {
                if (stage == Stages.Tutorial)
                {
                    this.stage = Stages.Sushi;
                    StartStage(Stages.Sushi);
                }
                else
                {
                    StartNextStage();
                }
            }
        }
    }
}
