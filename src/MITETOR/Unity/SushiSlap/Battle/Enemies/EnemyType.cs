/*
 * Names the enemy kinds, with Max and Tutorial after them.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
    public enum EnemyType
    {
        Normal, Beholder, Bigeye, Crocodile, Eel, Geist, GeistClone, Jaws, Shark, Shifter, Turtle, Walrus, Max, Tutorial
    }
}
