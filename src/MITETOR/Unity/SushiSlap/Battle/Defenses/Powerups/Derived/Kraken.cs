/*
 * Tap-activated Kraken powerup whose per-rank tables give its cost, cooldown, duration, slap and
 * cleave damage, cleave radius and arc count. Activation only raises the static Activated flag
 * before the base class schedules deactivation and cooldown. The tables are indexed by the rank
 * PowerupData holds for the value PowerupType returns. One instance is kept as a static singleton.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class Kraken : ActivePowerup
    {
        /// <summary>
        /// Six entries per table map to ranks 0 to 5. Rank 3 gives duration 10 and 2 arcs, while
        /// rank 0 has zero duration and deactivates as soon as it activates.
        /// </summary>
        private static int[]    COSTS             = new int[] { 3500, 5000, 6500, 8000, 9500, 00000 };
        private static float[]  COOLDOWNS         = new float[] { 17f, 17f, 17f, 17f, 17f, 17f };
        private static float[]  DURATIONS         = new float[] { 00f,  8f,  9f,  10f, 11f, 12f };
        private static float[]  SLAP_DAMAGE       = new float[] { 00f,  1f,  1f,   1f,  1f,  1f };
        private static float[]  CLEAVE_DAMAGE     = new float[] { 00f,  1f,  1f,   1f,  1f,  1f };
        private static float[]  CLEAVE_RADIUS     = new float[] { 00f,  2f,  2f,   2f,  2f,  2f };
        private static int  []  ARCS              = new int[]   { 00 ,  1,    1,   2,    2,  3  };

        private static GameObject _instance;

        public static bool Activated { get; private set; }

        public static Kraken instance
        {
            get
            {
                return _instance == null ? null : _instance.GetComponent<Kraken>();
            }
        }

        /// <summary>
        /// Returns AbilityType.None, so Rank and every table lookup use the rank stored under None.
        /// </summary>
        public static AbilityType PowerupType
        {
            get
            {
                return AbilityType.None;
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

        public static float SlapDamage
        {
            get
            {
                return SLAP_DAMAGE[Rank];
            }
        }

        public static float CleaveDamage
        {
            get
            {
                return CLEAVE_DAMAGE[Rank];
            }
        }

        public static float CleaveRadius
        {
            get
            {
                return CLEAVE_RADIUS[Rank];
            }
        }

        public static int Arcs
        {
            get
            {
                return ARCS[Rank];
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

        // M410 APIs
        protected override void Activate()
        {
            // Blocks activation during cooldown when Activate is reached through BeginActivation,
            // which skips the touch check.
            if (!used)
            {
                Activated = true;
                base.Activate();
            }
        }

        protected override void Deactivate()
        {
            Activated = false;
            base.Deactivate();
        }

        // Unity APIs
        protected override void Start()
        {
            // Keeps the first instance as the singleton and destroys any later one; base.Start
            // still runs on the duplicate this frame.
            if (_instance == null)
            {
                _instance = gameObject;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }

            base.Start();
        }

        private void OnDestroy()
        {
            // Only the registered object clears the reference, so a destroyed duplicate leaves it
            // in place.
            if (_instance == gameObject) _instance = null;
        }

    }
}
