/*
 * Base for effects that link to PowerupInteraction objects; effectType tells LinkToPowerupEffect
 * which link to make.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Effects
{
    public abstract class PowerupEffect : MonoBehaviour
    {
        public enum Types
        {
            Electricity,

            Max
        }

        abstract public PowerupEffect.Types effectType { get; }
    }
}
