/*
 * Passive Piranha powerup driven by a counter with two modes. In Threshold mode, each write to
 * count is checked against the rank's Threshold. Reaching it sets the static Armed flag and
 * switches to Limit mode with the count reset. In Limit mode, reaching the rank's Limit disarms
 * the powerup and returns it to Threshold mode.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Sushi;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class Piranha : PassivePowerup
    {
        public enum CountMode { Threshold, Limit };

        private static int[] COSTS = new int[] { 3500, 5000, 6500, 8000, 9500, 00000 };
        /// <summary>
        /// At rank 1 the powerup arms after 3 counts and disarms after 1 more. At rank 0 the
        /// threshold is 16 and the limit is 0.
        /// </summary>
        private static int[] THRESHOLDS = new int[] { 16, 3, 3, 3, 3, 3 };
        private static int[] LIMITS = new int[] { 00, 1, 2, 3, 4, 5 };

        private static GameObject _instance;

        public static bool Armed { get; private set; }

        /// <summary>
        /// Starts in Threshold, the enum's first value.
        /// </summary>
        public Piranha.CountMode countMode { get; private set; }

        private int _count;
        public int count
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;

                switch (countMode)
                {
                    case CountMode.Threshold:
                        if (_count >= Threshold)
                        {
                            Armed = true;
                            countMode = CountMode.Limit;
                            // This write goes back through the setter in Limit mode. With a Limit
                            // of 0 (rank 0), 0 >= 0 disarms at once.
                            count = 0;
                        }
                        break;
                    case CountMode.Limit:
                        if (_count >= Limit)
                        {
                            Disarm();
                        }
                        break;
                }
            }
        }

        public static Piranha instance
        {
            get
            {
                return _instance == null ? null : _instance.GetComponent<Piranha>();
            }
        }

        public static AbilityType PowerupType
        {
            get
            {
                // Returns AbilityType.None, so rank lookups use the rank stored under None.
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

        public static int Threshold
        {
            get
            {
                return THRESHOLDS[Rank];
            }
        }

        public static int Limit
        {
            get
            {
                return LIMITS[Rank];
            }
        }

        // Unity APIs
        public void Disarm()
        {
            Armed = false;
            countMode = CountMode.Threshold;
            // Writes the field directly, so the reset does not run the mode checks again.
            _count = 0;
        }

        protected override void Start()
        {
            // Keeps the first instance as the singleton and destroys later ones.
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
            if (_instance == gameObject) _instance = null;
        }

        public override int rank
        {
            get
            {
                return Rank;
            }
        }
    }
}
