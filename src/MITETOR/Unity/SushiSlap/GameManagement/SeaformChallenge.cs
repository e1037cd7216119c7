/*
 * Challenge that completes on a single Increment call. A flag replaces the base count and drives
 * completed and progress. Increment sends the completed record to GameData, unlocking the Seaform
 * skin, then saves.
 */
using System;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class SeaformChallenge : Challenge
    {
        bool normalModeCompleted;

        /// 
        /// Constructor
        /// 

        public SeaformChallenge () : base (ChallengeType.Seaform, SkinType.Seaform, 0)
        {
            normalModeCompleted = false;
        }

        /// 
        /// Properties
        /// 

        public override bool completed
        {
            get
            {
                return normalModeCompleted;
            }
        }

        public override float progress
        {
            get
            {
                return normalModeCompleted ? 1.0f : 0.0f;
            }
        }

        public override void Increment()
        {
            normalModeCompleted = true;
            // The flag is set before the record is built, so the record arrives completed.
            // GameData then adds the skin if it has not already stored a completed record.
            GameData.current.UpdateChallengeRecord(challengeType, record);

            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (Exception e)
            {
                Devlog.Append("Error encountered when obtaining Seaform skin...");
                Devlog.Append(e.Message);
                throw e;
            }
        }
    }
}
