/*
 * Empty base that sets powerups such as Urchin apart from active ones.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public abstract class PassivePowerup : Powerup
    {
    }
}
