/*
 * Names the player actions and events, such as slaps, sushi making, combos and lost health.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Breakdown
{
    public enum ActionTypes
    {
        SlappedEnemy,
        HookedEnemy,
        FrozeEnemy,
        IgnitedEnemy,
        MadeSushi,
        MadeExcessSushi,
        MadeSuperSushi,
        EnemyCombo,
        LostHealth
    }
}
