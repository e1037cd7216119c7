/*
 * Challenge that completes on a single Increment call instead of counting to a threshold. The
 * purchased flag drives completed and progress. Increment pushes the now completed record into
 * GameData, which unlocks the Adblocker skin, then saves.
 */
namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class AdblockerChallenge : Challenge
    {
        bool purchased;

        /// <summary>
        /// A threshold of 0 is passed because the count based progress of the base class is
        /// replaced below.
        /// </summary>
        public AdblockerChallenge () : base (ChallengeType.Adblocker, SkinType.Adblocker, 0)
        {
            purchased = false;
        }
        
        /// Properties

        public override bool completed
        {
            get
            {
                return purchased;
            }
        }

        public override int duration
        {
            get
            {
                return 0;
            }
        }

        public override float progress
        {
            get
            {
                return (purchased ? 1 : 0);
            }
        }

        /// Methods

        public override void Increment ()
        {
            purchased = true;
            GameData.current.UpdateChallengeRecord (challengeType, record);

            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (System.Exception e)
            {
                Devlog.Append("Error encountered when purchasing the game...");
                Devlog.Append(e.Message);
                throw e;
            }
        }
    }
}
