/*
 * Active powerup that, while running, raises the static Activated flag so that PowerupInteraction
 * objects within Radius of Panpan burn at DPS damage per second. One object is kept as a static
 * singleton, in the same way as Urchin. Every stat table is indexed by Rank (0 to 5), and the
 * instance overrides and the static properties read the same arrays.
 */
using MITETOR.Unity.SushiSlap.CameraEffects;
using MITETOR.Unity.SushiSlap.GameManagement;


using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class Volcano : ActivePowerup
    {
        static private readonly int[] COSTS = new int[] { 3500, 5000, 6500, 8000, 9500, 0 };
        /// <summary>
        /// This is damage per second. PowerupInteraction.BurnTick applies it in 0.05 s slices, so
        /// rank 4 (1.5) deals 0.075 per tick, 20 ticks a second.
        /// </summary>
        static private readonly float[] DAMAGE_PER_SECOND = new float[] { 0f, 0.5f, 0.75f, 1f, 1.5f, 2f };
        static private readonly float[] COOLDOWNS = new float[] { 20f, 20f, 20f, 20f, 20f, 20f };
        /// <summary>
        /// Rank 0 has a zero duration, ranks 1 and 2 last 8 s, and the higher ranks last 10 s; the
        /// cooldown is 20 s at every rank.
        /// </summary>
        static private readonly float[] DURATIONS = new float[] { 0f, 8f, 8f, 10f, 10f, 10f };

        static private GameObject _instance = null;
        static public Volcano instance
        {
            get
            {
                return (_instance == null) ? (null) : (_instance.GetComponent<Volcano>());
            }
        }

        protected override void Start()
        {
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

        void OnDestroy()
        {
            if (_instance == gameObject) _instance = null;
        }

        /// <summary>
        /// Static, so it reflects the singleton's state; PowerupInteraction.VolcanoStateHandling
        /// reads it every frame together with Radius.
        /// </summary>
        static public bool Activated { get; private set; }

        public const float Radius = 7.5f;

        static public AbilityType PowerupType
        {
            get
            {
                return AbilityType.Volcano;
            }
        }

        static public int Rank
        {
            get
            {
                return PowerupData.instance.GetRank(PowerupType);
            }
        }

        static public int Cost
        {
            get
            {
                return COSTS[Rank];
            }
        }

        static public float DPS
        {
            get
            {
                return DAMAGE_PER_SECOND[Rank];
            }
        }

        override public float cooldown
        {
            get
            {
                return COOLDOWNS[Rank];
            }
        }

        override public float duration
        {
            get
            {
                return DURATIONS[Rank];
            }
        }

        override public int rank
        {
            get
            {
                return Rank;
            }
        }

        static public float Cooldown
        {
            get
            {
                return COOLDOWNS[Rank];
            }
        }

        static public float Duration
        {
            get
            {
                return DURATIONS[Rank];
            }
        }

        override protected void Activate()
        {
            // Nothing happens while the inherited used flag is set, so a repeated activation
            // neither restarts the effect nor shakes the camera again.
            if (!used)
            {
                visualEffectObject.SetActive(true);
                Camera.main.gameObject.GetComponent<CameraShake>().StartChromaticShake(1f, TouchInflationDuration);
                Activated = true;

                base.Activate();
            }
        }

        override protected void Deactivate()
        {
            // Clearing Activated makes burning objects stop on their next state update.
            visualEffectObject.SetActive(false);
            Activated = false;

            base.Deactivate();
        }
    }
}
