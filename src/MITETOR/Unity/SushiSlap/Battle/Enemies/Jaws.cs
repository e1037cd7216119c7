/*
 * Keeps one Jaws per scene: the first to Start becomes instance and runs base setup, while later
 * ones leave through base.DestroySelf so WaveEnd is not called; any other destruction signals the
 * spawner's wave end first.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
    public class Jaws : Enemy
    {
        public static Jaws instance { get; private set; }
        private static Jaws _instance;

        protected override void Start()
        {
            if (instance == null)
            {
                instance = this;
                base.Start();
            }
            else if (instance != this)
            {
                base.DestroySelf(false, false);
            }
        }

        public override void DestroySelf(bool playerInitiated, bool playDeathAnimation = false)
        {
            spawner.WaveEnd();
            base.DestroySelf(playerInitiated, playDeathAnimation);
        }
    }
}
