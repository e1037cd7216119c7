/*
 * Challenge that completes on a single Increment call. A boolean flag replaces the base count and
 * drives completed and progress. Increment sends the completed record to GameData, unlocking the
 * Diablo skin, then saves.
 */
using System;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class DiabloChallenge : Challenge
    {
        /// <summary>
        /// Starts false in the constructor, and only Increment sets it.
        /// </summary>
        bool finalChallengeModeWaveWithoutPowerups;

        /// 
        /// Constructor
        /// 

        public DiabloChallenge () : base (ChallengeType.Diablo, SkinType.Diablo, 0)
        {
            finalChallengeModeWaveWithoutPowerups = false;
        }

        /// 
        /// Properties
        /// 

        public override bool completed
        {
            get
            {
                return finalChallengeModeWaveWithoutPowerups;
            }
        }

        public override float progress
        {
            get
            {
                return finalChallengeModeWaveWithoutPowerups ? 1.0f : 0.0f;
            }
        }

        public override void Increment()
        {
            finalChallengeModeWaveWithoutPowerups = true;
            // Because completed is already true here, GameData stores this record and adds the
            // Diablo skin, unless an earlier stored record was already completed.
            GameData.current.UpdateChallengeRecord(challengeType, record);

            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (Exception e)
            {
                Devlog.Append("Error encountered when obtaining Diablo skin...");
                Devlog.Append(e.Message);
                throw e;
            }
        }
    }
}
