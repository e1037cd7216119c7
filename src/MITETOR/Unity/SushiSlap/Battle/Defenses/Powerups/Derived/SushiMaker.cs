/*
 * Passive powerup that produces sushi over time into its own store. Start schedules MakeSushi,
 * which adds the rank's SushiMade, caps the store at MaxSushi, updates the count text and
 * reschedules itself every Frequency seconds. GiveSushi hands the store to the sushi manager, and
 * PauseSushiMaking pushes the next batch back.
 */
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using UnityEngine;
using UnityEngine.UI;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived
{
    public class SushiMaker : PassivePowerup
    {
        private static int[] COSTS = new int[] { 3500, 5000, 6500, 8000, 9500, 00000 };
        /// <summary>
        /// At rank 3 one sushi is made every 1.5 seconds, which fills the store of 15 from empty in
        /// 22.5 seconds. Rank 0 makes none, although the timer still runs.
        /// </summary>
        private static float[] FREQUENCIES = new float[] { 3.0f, 3.0f, 2.0f, 1.5f, 1.2f, 1.0f };
        private static int[] MAX_SUSHI = new int[] { 15, 15, 15, 15, 15, 15 };
        private static int[] SUSHI_MADE = new int[] { 00, 1, 1, 1, 1, 1 };

        private static GameObject _instance;
        
        [SerializeField]
        private Text count;

        public static SushiMaker instance
        {
            get
            {
                return _instance == null ? null : _instance.GetComponent<SushiMaker>();
            }
        }

        public static AbilityType PowerupType
        {
            get
            {
                return AbilityType.SushiMaker;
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

        public static float Frequency
        {
            get
            {
                return FREQUENCIES[Rank];
            }
        }

        public static int MaxSushi
        {
            get
            {
                return MAX_SUSHI[Rank];
            }
        }

        public static int SushiMade
        {
            get
            {
                return SUSHI_MADE[Rank];
            }
        }

        private SushiManager sushiManager
        {
            get
            {
                return SushiManager.instance;
            }
        }

        private int _sushi;
        public int sushi
        {
            get
            {
                return _sushi;
            }
            private set
            {
                // Values above MaxSushi are clamped, so 15 plus 1 stays 15. Every write refreshes
                // the count text.
                if (value > MaxSushi)
                {
                    _sushi = MaxSushi;
                }
                else
                {
                    _sushi = value;
                }

                count.text = _sushi.ToString();
            }
        }

        public override int rank
        {
            get
            {
                return Rank;
            }
        }

        // Coroutine / Helpers
        private void MakeSushi()
        {
            while (IsInvoking("MakeSushi")) CancelInvoke("MakeSushi");
            // Any other pending MakeSushi was cancelled just above, so duplicate schedules
            // collapse into this single chain.
            sushi += SushiMade;

            Invoke("MakeSushi", Frequency);
        }

        public void PauseSushiMaking(float pauseDuration) 
        {
            while (IsInvoking("MakeSushi")) CancelInvoke("MakeSushi");

            // The next batch comes pauseDuration plus one full Frequency later. For example, a
            // 2-second pause at rank 3 delays it by 3.5 seconds.
            Invoke("MakeSushi", pauseDuration + Frequency);
        }

        // Util Methods
        public void StartMakingSushi(bool immediately = false)
        {
            // A delayed start adds another pending call without cancelling any, but the first
            // MakeSushi to run cancels the rest.
            if (immediately)
                MakeSushi();
            else
                Invoke("MakeSushi", Frequency);
        }

        public void GiveSushi(SushiManager sushiManager)
        {
            // this is a bit odd but is required to run.
            if (sushiManager = this.sushiManager)
            { 
                // Keeps the value AddSushi returns as the new store.
                sushi = sushiManager.AddSushi(sushi, false);
            }
        }

        // Unity API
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
            // Starts the self-repeating chain after one Frequency interval.
            Invoke("MakeSushi", Frequency);
        }

        private void OnDestroy()
        {
            if (_instance == gameObject) _instance = null;
        }

        // Touch Detection API
        public override void RegisterTouch(int fingerId)
        {
        }
    }
}
