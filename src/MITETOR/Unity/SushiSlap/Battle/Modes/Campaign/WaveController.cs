/*
 * Configures one campaign wave from an integer seed. Initialize sets modifier flags, a base enemy
 * count, the BreakdownData money value and the enemy list for that seed. Money ranges from 0 for
 * seeds below 1, through 960 for seed 1, up to 6720 for seed 20 and above. The beat and count
 * properties derive spawn timing and the final enemy count from those flags; until Initialize
 * runs, count is 0 and the flags hold their defaults. A single instance per scene is kept through
 * the static _instance GameObject, claimed in Awake and released in OnDestroy.
 */
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Breakdown;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Modes.Campaign
{
    public class WaveController : Spawning.WaveController
    {
        /// <summary>
        /// Derived from the stored GameObject on each read, so it is null once that object is gone
        /// or if it has no WaveController component.
        /// </summary>
        public static WaveController instance
        { 
            get
            {
                return _instance == null ? null : _instance.GetComponent<WaveController>();
            }
        }
        private static GameObject _instance;

        private BreakdownData breakdown;

        [SerializeField]
        private float baseSpawnRate = 1;

        /// <summary>
        /// Starts true, but Initialize always overwrites it, so the default matters only if count
        /// is read first.
        /// </summary>
        private bool moreEnemies = true;
        private bool lessEnemies;
        private bool faster;
        private bool doubleExtras;

        /// <summary>
        /// faster and doubleExtras each scale the base by 0.8: with baseSpawnRate 1, seed 21 gives
        /// 0.8 and seed 22 gives 0.64.
        /// </summary>
        public override float beat { get { return baseSpawnRate * (faster ? 0.8f : 1f) * (doubleExtras ? 0.8f : 1); } }

        private int _count;
        /// <summary>
        /// lessEnemies takes priority and gives 0.75 alone; otherwise moreEnemies and doubleExtras
        /// each add a 1.25 factor, and the cast truncates. Seed 5 gives 72 * 0.75 = 54, seed 7
        /// gives 72 * 1.25 = 90, and seed 22 gives 96 * 1.5625 = 150.
        /// </summary>
        public override int count { get { return (int)(_count * (lessEnemies ? 0.75f : (moreEnemies ? 1.25f : 1) * (doubleExtras ? 1.25f : 1))); } }

        #region BEHAVIOUR

        private void Awake()
        {
            // The first WaveController to wake claims _instance; a later one on a different object
            // destroys its whole GameObject.
            if (_instance == null)
            {
                _instance = gameObject;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            // Only the owning object clears the slot, so destroying a rejected duplicate leaves
            // the registered instance in place.
            if (_instance == gameObject) _instance = null;
        }

        private void Start()
        {
            // Initialize writes breakdown.money, so it depends on this lookup having run and found
            // an object.
            breakdown = FindObjectOfType<BreakdownData>();
        }

        #endregion

        /// <summary>
        /// readonly fixes only the array reference; its 21 elements can still be reassigned.
        /// </summary>
        public static readonly EnemyType[] EnemyIntros = new[]
        {
            EnemyType.Max,     //wave 1
            EnemyType.Max,     //wave 2
            EnemyType.Eel,     //wave 3
            EnemyType.Max,     //wave 4
            EnemyType.Turtle,  //wave 5
            EnemyType.Max,     //wave 6
            EnemyType.Crocodile, //wave 7
            EnemyType.Max,     //wave 8
            EnemyType.Walrus,  //wave 9
            EnemyType.Max,     //wave 10
            EnemyType.Geist,   //wave 11
            EnemyType.Max,     //wave 12
            EnemyType.Shark,   //wave 13
            EnemyType.Max,     //wave 14
            EnemyType.Shifter, //wave 15
            EnemyType.Max,     //wave 16
            EnemyType.Max,     //wave 17
            EnemyType.Max,     //wave 18
            EnemyType.Max,     //wave 19
            EnemyType.Max,     //wave 20
            EnemyType.Max      //wave 21
        };

        //disclaimer:
        //quick and dirty copy/paste job
        public override void Initialize(int seed)
        {
            this.seed = seed;
            // Each flag is a fixed set of seeds: 21 and above always get moreEnemies and faster,
            // and 22 and above also get doubleExtras. Seeds 2, 8, 12 and 19 get both moreEnemies
            // and faster, while 5, 9 and 15 get only lessEnemies.
            lessEnemies = (seed == 5 || seed == 9 || seed == 15);
            moreEnemies = (seed == 2 || seed == 7 || seed == 8 || seed == 11 || seed == 12 || seed == 18 || seed == 19 || seed >= 21);
            faster = (seed == 2 || seed == 4 || seed == 8 || seed == 12 || seed == 16 || seed == 19 || seed >= 21);
            doubleExtras = (seed >= 22);

            //count
            if (seed <= 4)
            {
                // The base count steps up by 8 across seed bands: up to 4 gives 64, 5 to 8 gives
                // 72, 9 to 14 gives 80, 15 to 19 gives 88, and 20 or more gives 96. Zero and
                // negative seeds fall in the first band.
                _count = 64;
            }
            else if (seed <= 8)
            {
                _count = 72;
            }
            else if (seed <= 14)
            {
                _count = 80;
            }
            else if (seed <= 19)
            {
                _count = 88;
            }
            else
            {
                _count = 96;
            }

            //money
            if (seed < 1) { breakdown.money = 0; }
            else if (seed == 1) { breakdown.money = 12 * 80; }
            else if (seed == 2) { breakdown.money = 2 * 12 * 80; }
            else if (seed <= 4) { breakdown.money = 3 * 12 * 80; }
            else if (seed <= 8) { breakdown.money = 3 * 15 * 80; }
            else if (seed <= 14) { breakdown.money = 4000; }
            else if (seed <= 19) { breakdown.money = 6 * 12 * 80; }
            else { breakdown.money = 7 * 12 * 80; }

            //enemies -- not safe to use switch fall through because no break after a case results in a compile error
            switch (seed)
            {
                // Seeds 1 and 2 add the same list; seed 2's larger, quicker wave comes only from
                // its moreEnemies and faster flags.
                case 1:
                    enemies.Add("Enemy Normal 1", 4, true);
                    enemies.Add("Enemy Normal 2", 4, true);
                    break;

                case 2:
                    enemies.Add("Enemy Normal 1", 4, true);
                    enemies.Add("Enemy Normal 2", 4, true);
                    break;

                case 3:
                    
                    // Seed 3 is the first to add Enemy Fast 2. Later seeds first add Enemy Turtle
                    // at 5, Enemy Crocodile at 8, Enemy Walrus at 13, Enemy Big 1 at 14, Enemy
                    // Geist at 17 and Enemy Shifter at 18.
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 5, true);
                    break;

                case 4:
                   
                    enemies.Add("Enemy Normal 1", 3, true);
                    enemies.Add("Enemy Normal 2", 3, true);
                    enemies.Add("Enemy Fast 2", 9, true);
                    break;

                case 5:
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 5, true);
                    enemies.Add("Enemy Turtle", 5, true);
                    break;

                case 6:
                   
                    enemies.Add("Enemy Normal 1", 4, true);
                    enemies.Add("Enemy Normal 2", 4, true);
                    enemies.Add("Enemy Fast 2", 3, true);
                    enemies.Add("Enemy Turtle", 9, true);
                    break;

                case 7:
                    
                    // Seed 7 repeats seed 5's list, so the two waves differ only through their
                    // flags: lessEnemies gives 54 on seed 5, and moreEnemies gives 90 on seed 7.
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 5, true);
                    enemies.Add("Enemy Turtle", 5, true);
                    break;

                case 8:
                    enemies.Add("Enemy Normal 1", 3, true);
                    enemies.Add("Enemy Normal 2", 3, true);
                    enemies.Add("Enemy Fast 2", 5, true);
                    enemies.Add("Enemy Turtle", 5, true);
                    enemies.Add("Enemy Crocodile", 9, true);
                    break;

                case 9:
                    enemies.Add("Enemy Normal 1", 6, true);
                    enemies.Add("Enemy Normal 2", 6, true);
                    enemies.Add("Enemy Fast 2", 5, true);
                    enemies.Add("Enemy Turtle", 5, true);
                    enemies.Add("Enemy Crocodile", 3, true);
                    break;

                case 10:
                    
                    enemies.Add("Enemy Normal 1", 3, true);
                    enemies.Add("Enemy Normal 2", 3, true);
                    enemies.Add("Enemy Fast 2", 3, true);
                    enemies.Add("Enemy Turtle", 3, true);
                    enemies.Add("Enemy Crocodile", 6, true);
                    break;

                case 11:
                    
                    enemies.Add("Enemy Normal 1", 6, true);
                    enemies.Add("Enemy Normal 2", 6, true);
                    enemies.Add("Enemy Fast 2", 7, true);
                    enemies.Add("Enemy Turtle", 7, true);
                    enemies.Add("Enemy Crocodile", 6, true);
                    break;

                case 12:
                    
                    enemies.Add("Enemy Normal 1", 4, true);
                    enemies.Add("Enemy Normal 2", 4, true);
                    enemies.Add("Enemy Fast 2", 5, true);
                    enemies.Add("Enemy Turtle", 5, true);
                    enemies.Add("Enemy Crocodile", 7, true);
                    break;

                case 13:
                    enemies.Add("Enemy Normal 1", 6, true);
                    enemies.Add("Enemy Normal 2", 6, true);
                    enemies.Add("Enemy Fast 2", 7, true);
                    enemies.Add("Enemy Turtle", 4, true);
                    enemies.Add("Enemy Crocodile", 8, true);
                    enemies.Add("Enemy Walrus", 6, true);
                    break;

                case 14:
                    enemies.Add("Enemy Normal 1", 4, true);
                    enemies.Add("Enemy Normal 2", 4, true);
                    enemies.Add("Enemy Fast 2", 8, true);
                    enemies.Add("Enemy Turtle", 2, true);
                    enemies.Add("Enemy Crocodile", 8, true);
                    enemies.Add("Enemy Big 1", 6, true);
                    enemies.Add("Enemy Walrus", 12, true);
                    break;

                case 15:
                    enemies.Add("Enemy Normal 1", 6, true);
                    enemies.Add("Enemy Normal 2", 6, true);
                    enemies.Add("Enemy Fast 2", 7, true);
                    enemies.Add("Enemy Turtle", 3, true);
                    enemies.Add("Enemy Crocodile", 12, true);
                    enemies.Add("Enemy Big 1", 8, true);
                    enemies.Add("Enemy Walrus", 8, true);
                    break;

                case 16:
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 7, true);
                    enemies.Add("Enemy Turtle", 3, true);
                    enemies.Add("Enemy Crocodile", 10, true);
                    enemies.Add("Enemy Big 1", 7, true);
                    enemies.Add("Enemy Walrus", 7, true);
                    break;

                case 17:
                    enemies.Add("Enemy Normal 1", 6, true);
                    enemies.Add("Enemy Normal 2", 6, true);
                    enemies.Add("Enemy Fast 2", 6, true);
                    enemies.Add("Enemy Turtle", 3, true);
                    enemies.Add("Enemy Crocodile", 12, true);
                    enemies.Add("Enemy Geist", 6, true);
                    enemies.Add("Enemy Big 1", 8, true);
                    enemies.Add("Enemy Walrus", 7, true);
                    break;

                // Seed 18 adds Enemy Shifter but has no Enemy Geist entry, unlike seeds 17 and 19.
                case 18:
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 6, true);
                    enemies.Add("Enemy Turtle", 2, true);
                    enemies.Add("Enemy Crocodile", 10, true);
                    enemies.Add("Enemy Big 1", 8, true);
                    enemies.Add("Enemy Walrus", 6, true);
                    enemies.Add("Enemy Shifter", 6, true);
                    break;

                // Seeds 19 to 22 and every seed above 22 add this same list, so from here on waves
                // differ only in base count, flags and money.
                case 19:
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 9, true);
                    enemies.Add("Enemy Turtle", 1, true);
                    enemies.Add("Enemy Crocodile", 12, true);
                    enemies.Add("Enemy Geist", 8, true);
                    enemies.Add("Enemy Big 1", 12, true);
                    enemies.Add("Enemy Walrus", 7, true);
                    enemies.Add("Enemy Shifter", 8, true);
                    break;

                case 20:
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 9, true);
                    enemies.Add("Enemy Turtle", 1, true);
                    enemies.Add("Enemy Crocodile", 12, true);
                    enemies.Add("Enemy Geist", 8, true);
                    enemies.Add("Enemy Big 1", 12, true);
                    enemies.Add("Enemy Walrus", 7, true);
                    enemies.Add("Enemy Shifter", 8, true);
                    break;

                case 21:
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 9, true);
                    enemies.Add("Enemy Turtle", 1, true);
                    enemies.Add("Enemy Crocodile", 12, true);
                    enemies.Add("Enemy Geist", 8, true);
                    enemies.Add("Enemy Big 1", 12, true);
                    enemies.Add("Enemy Walrus", 7, true);
                    enemies.Add("Enemy Shifter", 8, true);
                    break;

                case 22:
                    enemies.Add("Enemy Normal 1", 5, true);
                    enemies.Add("Enemy Normal 2", 5, true);
                    enemies.Add("Enemy Fast 2", 9, true);
                    enemies.Add("Enemy Turtle", 1, true);
                    enemies.Add("Enemy Crocodile", 12, true);
                    enemies.Add("Enemy Geist", 8, true);
                    enemies.Add("Enemy Big 1", 12, true);
                    enemies.Add("Enemy Walrus", 7, true);
                    enemies.Add("Enemy Shifter", 8, true);
                    break;
            }

            // Seeds above 22 have no case, so this block repeats the seed 22 list for them; seed 0
            // and negative seeds match neither and get no enemies added.
            if (seed > 22)
            {
                enemies.Add("Enemy Normal 1", 5, true);
                enemies.Add("Enemy Normal 2", 5, true);
                enemies.Add("Enemy Fast 2", 9, true);
                enemies.Add("Enemy Turtle", 1, true);
                enemies.Add("Enemy Crocodile", 12, true);
                enemies.Add("Enemy Geist", 8, true);
                enemies.Add("Enemy Big 1", 12, true);
                enemies.Add("Enemy Walrus", 7, true);
                enemies.Add("Enemy Shifter", 8, true);
            }
        }
    }
}
