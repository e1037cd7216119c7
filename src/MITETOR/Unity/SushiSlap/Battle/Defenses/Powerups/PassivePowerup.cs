using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.Sprites;
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups
{
    public abstract class PassivePowerup : Powerup
    {
    }
}
