/*
 * Passive powerup that holds a rank-based number of urchin charges and refills them one at a time
 * on a timer. One object is kept as a static singleton: the first object whose Start runs
 * registers itself, and any later copy destroys itself. UseUrchin spends a charge, hides the
 * effect, shows it again shortly after if charges remain, and restarts the refill timer. The
 * static tables are indexed by Rank, so Rank must lie between 0 and 5.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.Math;
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class Urchin : PassivePowerup
    {
        /// <summary>
        /// At rank 2, for example, the cost is 6500, a refill takes 4 seconds and one urchin is
        /// held. Ranks 0 and 1 use Mathf.Infinity as the refill time.
        /// </summary>
        static private readonly int[] COSTS = new int[] { 3500, 5000, 6500, 8000, 9500, 0 };
        static private readonly float[] REGEN_TIMES = new float[] { Mathf.Infinity, Mathf.Infinity, 4f, 3f, 3f, 2f };
        static private readonly int[] URCHIN_COUNT = new int[] { 0, 1, 1, 1, 2, 2 };

        static private GameObject _instance = null;
        static public Urchin instance
        {
            get
            {
                // Resolves the component on the registered object, so it returns null once that
                // object has been destroyed and OnDestroy has cleared the field.
                return (_instance == null) ? (null) : (_instance.GetComponent<Urchin>());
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

        static public AbilityType PowerupType
        {
            get
            {
                return AbilityType.None;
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

        static public float RegenerationTime
        {
            get
            {
                return REGEN_TIMES[Rank];
            }
        }

        static public int MaxUrchinCount
        {
            get
            {
                return URCHIN_COUNT[Rank];
            }
        }

        public int urchins
        {
            get;
            private set;
        }

        override public int rank
        {
            get
            {
                return Rank;
            }
        }

        void Regenerate()
        {
            // Each call adds one charge and schedules the next one, so the chain stops once the
            // maximum is reached. At rank 4 (max 2, 3 s) the count goes from 0 to 1 at 3 s, to 2
            // at 6 s, and then stops.
            if (urchins < MaxUrchinCount)
            {
                ++urchins;
                visualEffectObject.SetActive(true);

                Invoke("Regenerate", RegenerationTime);
            }
        }

        void CheckForUrchins()
        {
            if (urchins > 0)
            {
                visualEffectObject.SetActive(true);
            }
        }

        public bool UseUrchin()
        {
            // Clears every pending refill so that the single Invoke below is the only one left;
            // spending a charge therefore restarts the refill countdown.
            while (IsInvoking("Regenerate"))
            {
                CancelInvoke("Regenerate");
            }

            bool used = (urchins > 0);

            if (used)
            {
                --urchins;
                visualEffectObject.SetActive(false);

                // Waits twice the current frame time, then turns the effect back on if any charges
                // are left.
                Invoke("CheckForUrchins", 2 * Time.deltaTime);
            }

            // Runs whether or not a charge was spent, so even a failed use restarts the timer.
            Invoke("Regenerate", RegenerationTime);

            return used;
        }
    }
}
