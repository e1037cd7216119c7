/*
 * Serializable value snapshot of a challenge's type, count, completion and unlocked skin, stored
 * in GameData's challengeRecords list. Its fields are set only by the constructors and read
 * through getters.
 */
using System;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    [Serializable]
    public struct ChallengeRecord
    {
        /// 
        /// Immutable fields
        /// 

        ChallengeType _challengeType;
        bool _completed;
        int _count;
        SkinType _unlockedSkin;

        /// <summary>
        /// Fresh record for a new game: count 0, not completed, and the skin taken from
        /// Challenge.GetUnlockedSkin.
        /// </summary>
        public ChallengeRecord (ChallengeType challengeType)
        {
            _challengeType = challengeType;
            _count = 0;
            _completed = false;
            _unlockedSkin = Challenge.GetUnlockedSkin(challengeType);
        }

        /// <summary>
        /// Copies the live challenge's current values, including its computed completed flag, so
        /// GameData can tell from the record alone whether to unlock the skin.
        /// </summary>
        public ChallengeRecord (Challenge challenge)
        {
            _challengeType = challenge.challengeType;
            _count = challenge.count;
            _completed = challenge.completed;
            _unlockedSkin = challenge.unlockedSkin;
        }

        public ChallengeType challengeType
        {
            get
            {
                return _challengeType;
            }
        }

        public bool completed
        {
            get
            {
                return _completed;
            }
        }

        public int count
        {
            get
            {
                return _count;
            }
        }

        public SkinType unlockedSkin
        {
            get
            {
                return _unlockedSkin;
            }
        }

        public override string ToString ()
        {
            return "{ " + "Challenge Type: " + challengeType.ToString () +
                        ", " + "Is Completed: " + completed.ToString () +
                        ", " + "Count: " + count.ToString () + " }";
        }
    }
}
