/*
 * Names the powerup abilities, followed by Max and None entries.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public enum AbilityType
    {
        Blowfish, Krunchy, Mochi, SushiMaker, Volcano, Max, None
    }
}
