/*
 * Tap-activated Krunchy powerup that hits every enemy once. Activation starts a coroutine that
 * shows the effect, waits DAMAGE_DELAY, damages each enemy in every lane by the rank's Damage, and
 * hides the effect when the falling animation ends. Every duration is zero, so the base class
 * deactivates at once and the cooldown runs while the coroutine plays on.
 */
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class Krunchy : ActivePowerup
    {
        /// <summary>
        /// Seconds between showing the effect and applying damage.
        /// </summary>
        public const float DAMAGE_DELAY = 0.1f;

        public AnimationClip fallingAnimation;

        private static GameObject _instance = null;

        private static int[]    COSTS             = new int[] { 3500,        5000,        6500,         8000,       9500, 00000 };
        /// <summary>
        /// Cooldown shortens with rank: 18 seconds at ranks 0 and 1, then 16 and 14, then 12 at
        /// ranks 4 and 5. Damage is 1, except 0 at rank 0 and 2 at rank 5.
        /// </summary>
        private static float[]  COOLDOWNS         = new float[] {   18f,        18f,         16f,           14f,           12f,           12f };
        /// <summary>
        /// Zero durations send base Activate straight into Deactivate.
        /// </summary>
        private static float[]  DURATIONS         = new float[] { 00000f,     0000f,       0000f,         0000f,         0000f,         0000f };
        private static float[]  DAMAGE            = new float[] {     0,           1,           1,             1,             1,             2 };

        public static bool Activated { get; private set; }

        public static Krunchy instance
        {
            get
            {
                return _instance == null ? null : _instance.GetComponent<Krunchy>();
            }
        }

        public static AbilityType PowerupType
        {
            get
            {
                return AbilityType.Krunchy;
            }
        }

        public static int Rank
        {
            get
            {
                return PowerupData.instance.GetRank(PowerupType);
            }
        }

        public static int Cost
        {
            get
            {
                return COSTS[Rank];
            }
        }

        public static float Cooldown
        {
            get
            {
                return COOLDOWNS[Rank];
            }
        }

        public static float Duration
        {
            get
            {
                return DURATIONS[Rank];
            }
        }

        public static float Damage
        {
            get
            {
                return DAMAGE[Rank];
            }
        }

        public override int rank
        {
            get
            {
                return Rank;
            }
        }

        public override float cooldown
        {
            get
            {
                return Cooldown;
            }
        }

        public override float duration
        {
            get
            {
                return Duration;
            }
        }

        protected override void Activate()
        {
            if (!used)
            {
                StartCoroutine(FallingRollAnimation());
                // Activated is true only for the length of this call, because base.Activate
                // immediately runs Deactivate, which clears it again.
                Activated = true;
                base.Activate();
            }
        }

        protected override void Deactivate()
        {
            Activated = false;
            base.Deactivate();
        }

        // Unity API
        protected override void Start()
        {
            // Keeps the first instance as the singleton and destroys later ones.
            if (_instance == null)
            {
                _instance = gameObject;
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
            }

            base.Start();
        }

        private void OnDestroy()
        {
            if (_instance == gameObject) _instance = null;
        }

        // Coroutines / Helper Methods
        IEnumerator FallingRollAnimation()
        {
            visualEffectObject.SetActive(true);

            // The effect object and each of its children are switched on separately, and switched
            // off the same way at the end.
            for (int i = 0; i < visualEffectObject.transform.childCount; i++)
            {
                visualEffectObject.transform.GetChild(i).gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(Krunchy.DAMAGE_DELAY);

            // Each lane is copied to an array first, so the loop does not walk the live list while
            // damage is applied.
            foreach (List<Enemy> lane in Enemy.UnorderedActiveObjectsByLane)
            {
                Enemy[] enemies = lane.ToArray();

                foreach (Enemy enemy in enemies)
                {
                    enemy.TakeDamage(Damage, gameObject);
                }
            }


            // Waits out the rest of the clip, so the effect stays visible for
            // fallingAnimation.length seconds in total.
            yield return new WaitForSeconds(fallingAnimation.length - Krunchy.DAMAGE_DELAY);

            for (int i = 0; i < visualEffectObject.transform.childCount; i++)
            {
                visualEffectObject.transform.GetChild(i).gameObject.SetActive(false);
            }
            visualEffectObject.SetActive(false);
        }
    }
}
