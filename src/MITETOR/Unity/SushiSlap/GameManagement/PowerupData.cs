/*
 * Keeps one scene-persistent copy of each ability's rank and of the two equipped powerup slots,
 * loaded once from the saved game when the first instance wakes. Other code reads ranks and costs
 * through the static instance. RankUp writes a single rank back to the save and saves at once.
 * ClearRanks resets only these in-memory copies, so a caller that clears must also update and save
 * the game data itself.
 */
using System;
using UnityEngine;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;

using AbilityType = MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.AbilityType;

namespace MITETOR.Unity.SushiSlap.GameManagement {
    public class PowerupData : MonoBehaviour {
        /// <summary>
        /// Rank per ability, indexed by the ability's integer value. Only indexes 0 to 4 exist, and
        /// each rank stays between 0 and 5.
        /// </summary>
        [SerializeField]private int[] ranks = new int[(int)AbilityType.Max];
        public AbilityType[] playerPowerups = new AbilityType[2]{AbilityType.None, AbilityType.None};
        public static PowerupData instance { get; private set; } 
        
        /// <summary>
        /// The first instance becomes the singleton and survives scene loads. Any later copy
        /// destroys itself, so ranks are never loaded twice.
        /// </summary>
        void Awake() {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(gameObject);
                Initialize();
            }
            else if (instance != this) {
                Destroy(gameObject);
            }
        }

        private void Initialize() {
            GameData data = GamePersistenceUtil.currentGameData;

            // Each saved record must have an ability type whose value is below 5, or the array
            // write throws.
            foreach (AbilityRankRecord record in data.abilityRanks) {
                ranks[(int) record.abilityType] = record.rank;
            }

            playerPowerups[0] = data.leftPowerup;
            playerPowerups[1] = data.rightPowerup;
        }

        public int GetCost(AbilityType powerupType) {
            int cost = 0;

            // Types without a case here, including None, cost 0.
            switch (powerupType) {
                case AbilityType.Blowfish:
                    cost = Blowfish.Cost;
                    break;
                case AbilityType.Krunchy:
                    cost = Krunchy.Cost;
                    break;
                case AbilityType.Mochi:
                    cost = Mochi.Cost;
                    break;
                case AbilityType.SushiMaker:
                    cost = SushiMaker.Cost;
                    break;
                case AbilityType.Volcano:
                    cost = Volcano.Cost;
                    break;
            }

            return cost;
        }

        public int GetRank(AbilityType powerupType) {
            int index = (int) powerupType;

            // Values of 5 and up fall outside the ranks array, so they report rank 0 instead of
            // throwing.
            if (index >= (int)AbilityType.Max) {
                return 0;
            }

            return ranks[(int) powerupType];
        }

        public void RankUp(AbilityType powerupType) {
            int index = (int) powerupType;
            int rank = ranks[index];
            // Caps at 5: rank 4 becomes 5, and rank 5 stays 5, though the save still runs.
            rank = (rank < 5) ? rank + 1 : 5;
            ranks[index] = rank;

            GamePersistenceUtil.currentGameData.ChangePowerupRank(powerupType, rank);
            try {
                GamePersistenceUtil.SaveGame();
            }
            catch (Exception e) {
                Devlog.Append ("Error encountered when updating an ability rank...");
                Devlog.Append (e.Message);
                throw e;
            }
        }

        public void ClearRanks() {
            for (int i = 0; i < ranks.Length; i++) {
                ranks[i] = 0;
            }

            playerPowerups[0] = AbilityType.None;
            playerPowerups[1] = AbilityType.None;
        }
    }
}
