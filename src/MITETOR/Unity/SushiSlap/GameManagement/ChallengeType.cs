/*
 * Names the challenges; NumberOfChallenges comes last and equals their count, 7.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public enum ChallengeType { Adblocker, Diablo, Ninja, Pancallo, Scorpion, Seaform, SuperSalmon, NumberOfChallenges }
}
