/*
 * Serializable pair of an ability type and its rank, stored in GameData's abilityRanks list. The
 * rank is changed in place by GameData.ChangePowerupRank.
 */
using System;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    [Serializable]
    public class AbilityRankRecord
    {
        public AbilityRankRecord(AbilityType abilityType, int rank)
        {
            this.abilityType = abilityType;
            this.rank = rank;
        }

        public AbilityType abilityType { get; set; }

        public int rank { get; set; }

        public override string ToString()
        {
            return "{ " + "Ability Type: " + abilityType.ToString() + ", " + "Rank: " + rank.ToString() + " }";
        }
    }
}
