/*
 * Tap-activated Blowfish powerup whose figures come from per-rank tables indexed by the rank
 * stored in PowerupData. Activation shows the visual effect, tells the tutorial the duration and
 * sets the static Activated flag. Deactivate hides the effect and clears the flag before the base
 * class starts the cooldown. One instance is kept as a static singleton.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class Blowfish : ActivePowerup
    {
        /// <summary>
        /// Each table has six entries, so ranks run from 0 to 5. At rank 2, for example, cost is
        /// 6500, duration 8, knockback 2, radius 5 and stun 1.5 seconds. Rank 0 has zero duration,
        /// so base Activate deactivates at once.
        /// </summary>
        private static int[]    COSTS             = new int[] { 3500, 5000, 6500, 8000, 9500, 00000 };
        private static float[]  COOLDOWNS         = new float[] { 16f, 16f, 16f, 16f, 16f, 16f };
        private static float[]  DURATIONS         = new float[] { 00f,  7f,  8f,  9f, 10f, 11f };
        private static float[]  KNOCKBACKS        = new float[] { 00f,  1f,  2f,  2f,  2f, 2.5f };
        private static float[]  RADIUS            = new float[] { 00f,  5f,  5f,  6f,  7f,   8f };
        private static float[]  STUN_DURATIONS    = new float[] { 00f,  1f, 1.5f,  2f, 2.5f,  3f };

        private static GameObject _instance;

        /// <summary>
        /// Public static flag that is true between Activate and Deactivate. Knockback, Radius and
        /// StunDuration are exposed as statics, but this class does not apply them.
        /// </summary>
        public static bool Activated { get; private set; }

        public static Blowfish instance
        {
            get
            {
                // Reads the component from the stored object, or returns null when no Blowfish is
                // registered.
                return _instance == null ? null : _instance.GetComponent<Blowfish>();
            }
        }

        public static AbilityType PowerupType
        {
            get
            {
                return AbilityType.Blowfish;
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

        public static float Knockback
        {
            get
            {
                return KNOCKBACKS[Rank];
            }
        }

        public static float Radius
        {
            get
            {
                return RADIUS[Rank];
            }
        }

        public static float StunDuration
        {
            get
            {
                return STUN_DURATIONS[Rank];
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

        private TutorialManager tutorial
        {
            get
            {
                return TutorialManager.instance;
            }
        }

        // M410 APIs
        protected override void Activate()
        {
            // The used check stops a second activation during cooldown even when Activate is
            // reached through BeginActivation, which skips the touch check.
            if (!used)
            {
                visualEffectObject.SetActive(true);

                if (tutorial != null) tutorial.ConfirmEndOfPowerup(Duration);
                Activated = true;
                base.Activate();
            }
        }

        protected override void Deactivate()
        {
            visualEffectObject.SetActive(false);
            Activated = false;
            base.Deactivate();
        }

        // Unity API
        protected override void Start()
        {
            // The first instance registers itself and a later one is destroyed. base.Start still
            // runs on the duplicate because Destroy takes effect later in the frame.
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
            // Only the registered object clears the reference, so destroying a duplicate leaves
            // the singleton in place.
            if (_instance == gameObject) _instance = null;
        }
    }
}
