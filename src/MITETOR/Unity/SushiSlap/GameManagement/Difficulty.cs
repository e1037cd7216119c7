/*
 * Names the three difficulty levels, from Normal up to Hardest.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public enum Difficulty { Normal, Hard, Hardest };
}
