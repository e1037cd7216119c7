/*
 * Declares an empty class with no fields or methods.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class HookUpgrades
    {
    }
}
