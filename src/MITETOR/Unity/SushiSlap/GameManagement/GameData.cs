/*
 * Serializable save state of the whole game: score, per-wave high scores, ability ranks, tutorial
 * flags, equipped powerups and skins, and one record per challenge. GamePersistenceUtil owns the
 * single current instance, reached through current, and writes it to disk. The helper methods here
 * look up or update list entries by wave index, ability type or challenge type. Challenge records
 * are indexed by the numeric ChallengeType value, which holds because the constructor adds them in
 * that order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    [Serializable]
    public class GameData
    {
        /// 
        /// Constructor
        /// 

        public GameData ()
        {
            // A new game starts with 4 tentacles, both powerups set to None and only the Base skin
            // usable, which IsSkinUnlocked treats as always unlocked.
            score = 0;
            campaignWaveScores = new List<CampaignWaveRecord>();
            abilityRanks = new List<AbilityRankRecord>();
            goldenSushiCount = 0;
            enemiesEncountered = new List<EnemyType>();
            tentaclesLeft = 4;
            isBattleTutorialCompleted = false;
            isShopTutorialCompleted = false;
            leftPowerup = AbilityType.None;
            rightPowerup = AbilityType.None;
            currentSkin = SkinType.Base;
            unlockedSkins = new List<SkinType>();
            challengeRecords = new List<ChallengeRecord>();

            // One rank record per AbilityType below Max, each at rank 0, in enum order.
            for(int i = 0; i < (int)AbilityType.Max; i++)
            {
                AbilityType abilityType = (AbilityType)i;
                abilityRanks.Add(new AbilityRankRecord(abilityType, 0));
            }

            // Record i is for (ChallengeType)i, which UpdateChallengeRecord and GetChallengeCount
            // rely on when indexing by the enum value.
            for(int i = 0; i < ChallengeTracker.NumberOfChallenges; i++)
            {
                ChallengeType challengeType = (ChallengeType)i;
                challengeRecords.Add(new ChallengeRecord(challengeType));
            }
        }

		/// 
		/// Quick access
		/// 
		///
		public static GameData current
		{
			get
			{
				// The first access may load the save file, or create a new game if none exists.
				return GamePersistenceUtil.currentGameData;
			}
		}

		/// 
		/// Properties
		/// 

        public int score { get; set; }

        public List <CampaignWaveRecord> campaignWaveScores { get; set; }

        public List <AbilityRankRecord> abilityRanks { get; set; }

        public int goldenSushiCount { get; set; }

        public List <EnemyType> enemiesEncountered { get; set; }

        public int tentaclesLeft { get; set; }

        public bool isBattleTutorialCompleted { get; set; }

        public bool isShopTutorialCompleted { get; set; }

        public AbilityType leftPowerup { get; set; }

        public AbilityType rightPowerup { get; set; }

        public SkinType currentSkin { get; set; }

        public List <SkinType> unlockedSkins { get; set; }

        public List <ChallengeRecord> challengeRecords { get; set; }

        /// 
        /// Loaded-out methods
        /// 

        public override string ToString()
        {
            return "Game Data {\n" +
                        "\tScore: " + score.ToString () + "\n" +
                        "\tCampaign Wave Scores: " + Devlog.MakeStringFromEnumerable <CampaignWaveRecord> (campaignWaveScores) + "\n" +
                        "\tAbility Ranks: " + Devlog.MakeStringFromEnumerable <AbilityRankRecord> (abilityRanks) + "\n" +
                        "\tGolden Sushi Count: " + goldenSushiCount.ToString () + "\n" +
                        "\tEnemies Encountered: " + Devlog.MakeStringFromEnumerable <EnemyType> (enemiesEncountered) + "\n" +
                        "\tTentacles Left: " + tentaclesLeft.ToString () + "\n" +
                        "\tIs Battle Tutorial Completed: " + isBattleTutorialCompleted.ToString () + "\n" +
                        "\tIs Shop Tutorial Completed: " + isShopTutorialCompleted.ToString () + "\n" +
                        "\tLeft Powerup: " + leftPowerup.ToString () + "\n" +
                        "\tRight Powerup: " + rightPowerup.ToString () + "\n" +
                        "\tCurrent Skin: " + currentSkin.ToString () + "\n" +
                        "\tUnlocked Skins: " + Devlog.MakeStringFromEnumerable <SkinType> (unlockedSkins) + "\n" +
                        "\tChallenge Records: " + Devlog.MakeStringFromEnumerable<ChallengeRecord> (challengeRecords) + "\n" +
                    "}";
        }

		/// 
		/// Public methods
		/// 
		
        public void ChangePowerupRank (AbilityType abilityType, int rank)
        {
            // Scans the first (int)AbilityType.Max entries, so the list must hold at least that
            // many, as the constructor builds. Only the first matching entry changes.
            for(int i = 0; i < (int)AbilityType.Max; i++)
            {
                if(abilityRanks[i].abilityType == abilityType)
                {
                    abilityRanks[i].rank = rank;
                    break;
                }
            }
        }

        public bool ContainsWave (int waveIndex)
        {
            foreach (CampaignWaveRecord record in campaignWaveScores)
            {
                if (record.waveIndex == waveIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns 0 when no record has the given wave index, so a missing wave and a wave scored 0
        /// look the same.
        /// </summary>
        public int GetWaveHighScore (int waveIndex)
        {
            foreach (CampaignWaveRecord record in campaignWaveScores)
            {
                if (record.waveIndex == waveIndex)
                {
                    return record.highScore;
                }
            }
            return 0;
        }

        /// <summary>
        /// Only an existing record is updated, and only upward; when no record has the wave index,
        /// nothing is added.
        /// </summary>
        public void UpdateWaveHighScore (int waveIndex, int highScore)
        {
            foreach (CampaignWaveRecord record in campaignWaveScores)
            {
                if (record.waveIndex == waveIndex)
                {
                    record.UpdateHighScore (highScore);
                    return;
                }
            }
        }

        public void UpdateChallengeRecord (ChallengeType challengeType, ChallengeRecord challengeRecord)
        {
            var challengeIndex = (int)challengeType;
            // Once the stored record is completed it is never replaced, so completion is permanent
            // and each skin is added at most once through here. Example: a Scorpion record at 100
            // replacing one at 99 adds Scorpipan; a later record at 101 is ignored.
            if (!challengeRecords[challengeIndex].completed)
            {
                challengeRecords[challengeIndex] = challengeRecord;
                if (challengeRecord.completed)
                {
                    unlockedSkins.Add(challengeRecord.unlockedSkin);
                }

            }
        }

        public bool IsSkinUnlocked (SkinType skin)
        {
            if (skin == SkinType.Base)
            {
                return true;
            }
            return unlockedSkins.Contains(skin);
        }

        public int GetChallengeCount (ChallengeType challenge)
        {
            var challengeIndex = (int)challenge;
            // Reads the saved count by enum value; ChallengeTracker uses this to restore the live
            // challenges.
            return challengeRecords[challengeIndex].count;
        }
    }
}
