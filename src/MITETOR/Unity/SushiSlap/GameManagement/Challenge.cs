/*
 * Base class for skin unlocking challenges. A challenge counts events toward a threshold and
 * reports progress as count divided by threshold. On every Increment or Reset it pushes a fresh
 * ChallengeRecord snapshot into GameData and saves the game. GameData keeps the records and adds
 * the unlocked skin when a record first arrives completed. Subclasses replace progress, completed
 * or Increment for one-off goals, and the two static methods map between challenge types and skin
 * types.
 */
using System;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public abstract class Challenge
    {
        public Challenge (ChallengeType challengeType, SkinType unlockedSkin, int threshold)
        {
            this.challengeType = challengeType;
            this.unlockedSkin = unlockedSkin;
            this.threshold = threshold;

            count = 0;
        }

        /// <summary>
        /// Types with no case here fall back to the Base skin.
        /// </summary>
        public static SkinType GetUnlockedSkin (ChallengeType challengeType)
        {
            var unlockedSkin = SkinType.Base;
            switch (challengeType)
            {
                case (ChallengeType.Adblocker):
                    unlockedSkin = SkinType.Adblocker;
                    break;
                case (ChallengeType.Diablo):
                    unlockedSkin = SkinType.Diablo;
                    break;
                case (ChallengeType.Ninja):
                    unlockedSkin = SkinType.Ninja;
                    break;
                case (ChallengeType.Pancallo):
                    unlockedSkin = SkinType.Panccolo;
                    break;
                case (ChallengeType.Scorpion):
                    unlockedSkin = SkinType.Scorpipan;
                    break;
                case (ChallengeType.Seaform):
                    unlockedSkin = SkinType.Seaform;
                    break;
                case (ChallengeType.SuperSalmon):
                    unlockedSkin = SkinType.SuperSalmon;
                    break;
            }
            return unlockedSkin;
        }

        /// <summary>
        /// Skin types with no case, such as Base, fall back to the Adblocker challenge.
        /// </summary>
        public static ChallengeType GetUnlockingChallenge (SkinType skinType)
        {
            var challengeType = ChallengeType.Adblocker;
            switch (skinType)
            {
                case (SkinType.Adblocker):
                    challengeType = ChallengeType.Adblocker;
                    break;
                case (SkinType.Diablo):
                    challengeType = ChallengeType.Diablo;
                    break;
                case (SkinType.Ninja):
                    challengeType = ChallengeType.Ninja;
                    break;
                case (SkinType.Panccolo):
                    challengeType = ChallengeType.Pancallo;
                    break;
                case (SkinType.Scorpipan):
                    challengeType = ChallengeType.Scorpion;
                    break;
                case (SkinType.Seaform):
                    challengeType = ChallengeType.Seaform;
                    break;
                case (SkinType.SuperSalmon):
                    challengeType = ChallengeType.SuperSalmon;
                    break;
            }
            return challengeType;
        }

        /// Properties

        public ChallengeType challengeType { get; protected set; }

        public SkinType unlockedSkin { get; protected set; }

        public int threshold { get; protected set; }

        /// <summary>
        /// The internal setter lets ChallengeTracker restore the saved count at startup.
        /// </summary>
        public int count { get; internal set; }

        /// <summary>
        /// Builds a new snapshot on each read, so later changes to the challenge do not show in a
        /// record already taken.
        /// </summary>
        public ChallengeRecord record
        {
            get
            {
                return new ChallengeRecord (this);
            }
        }

        public virtual bool completed
        {
            get
            {
                // True once progress reaches 1. With threshold 300, count 299 gives about 0.997
                // and stays false, while 300 or more gives true.
                return (1.0f - progress) < float.Epsilon;
            }
        }

        /// <summary>
        /// Subclasses override this; the base class itself never reads it.
        /// </summary>
        public virtual int duration
        {
            get
            {
                return 1;
            }
        }

        public virtual float progress
        {
            get
            {
                return (float)count / threshold;
            }
        }

        /// Methods

        /// <summary>
        /// Increments the count.
        /// </summary>
        public virtual void Increment ()
        {
            // The record is sent to GameData before saving, so the saved file holds the new count.
            count += 1;
            GameData.current.UpdateChallengeRecord(challengeType, record);

            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (Exception e)
            {
                Devlog.Append("Error encountered when updating a challenge record...");
                Devlog.Append(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Resets the count to zero.
        /// </summary>
        public virtual void Reset ()
        {
            // A completed challenge keeps its count, so progress already earned toward an unlocked
            // skin is not cleared.
            if (!completed)
            {
                count = 0;
                GameData.current.UpdateChallengeRecord(challengeType, record);

                try
                {
                    GamePersistenceUtil.SaveGame();
                }
                catch (Exception e)
                {
                    Devlog.Append("Error encountered when reseting a challenge record...");
                    Devlog.Append(e.Message);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses; the base class does nothing per wave.
        /// </summary>
        public virtual void NextWave()
        {

        }
    }
}
