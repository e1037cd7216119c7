/*
 * Keeps one persistent instance that owns the live Challenge objects. Start builds one per
 * challenge type and restores each count from the saved GameData records. The typed properties
 * hand out each challenge by its fixed slot. Duplicates created by later scene loads destroy
 * themselves in Awake.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class ChallengeTracker : MonoBehaviour
    {
        /// <summary>
        /// Also used by GameData to build one challenge record per type, so both lists share this
        /// length.
        /// </summary>
        public static readonly int NumberOfChallenges = 7;
        
        private static ChallengeTracker _instance;
        public static ChallengeTracker instance
        {
            get
            {
                if (_instance == null)
                {
                    // Falls back to a scene search when read before Awake has stored the instance.
                    _instance = FindObjectOfType<ChallengeTracker>();
                }
                return _instance;
            }
        }

        void Awake()
        {
            if (_instance == null)
            {
                // This is the first instance of this object, save as static reference to be used by other objects
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // If the static reference is already saved somewhere else, destroy current object
                Destroy (gameObject);
            }
        }

        /// <summary>
        /// Gets the challenges.
        /// Challenges are not serializable because their record is
        /// </summary>
        /// <value>The challenges.</value>
        public Challenge[] challenges { get; private set; }

        public AdblockerChallenge adblocker
        {
            get
            {
                // Slots are fixed by Start, and each cast here must match the type placed in that
                // slot there. The array is null until Start has run.
                return (AdblockerChallenge)challenges[0];
            }
        }

        public DiabloChallenge diablo
        {
            get
            {
                return (DiabloChallenge)challenges [1];
            }
        }

        public NinjaChallenge ninja
        {
            get
            {
                return (NinjaChallenge)challenges[2];
            }
        }

        public PancalloChallenge pancallo
        {
            get
            {
                return (PancalloChallenge)challenges[3];
            }
        }

        public ScorpionChallenge scorpion
        {
            get
            {
                return (ScorpionChallenge)challenges[4];
            }       
        }

        public SeaformChallenge seaform
        {
            get
            {
                return (SeaformChallenge)challenges[5];
            }
        }

        public SuperSalmonChallenge superSalmon
        {
            get
            {
                return (SuperSalmonChallenge)challenges[6];
            }
        }

		void Start ()
        {
            challenges = new Challenge[NumberOfChallenges];
            challenges[0] = new AdblockerChallenge();
            challenges[1] = new DiabloChallenge();
            challenges[2] = new NinjaChallenge();
            challenges[3] = new PancalloChallenge();
            challenges[4] = new ScorpionChallenge();
            challenges[5] = new SeaformChallenge();
            challenges[6] = new SuperSalmonChallenge();

            for (int i = 0; i < NumberOfChallenges; i++)
            {
                // Slot i reads the record of (ChallengeType)i, so the slot order here must match
                // the ChallengeType order and GameData's record list. Reading GameData.current may
                // trigger a load of the save file.
                challenges[i].count = GameData.current.GetChallengeCount((ChallengeType)i);
            }
		}
	}
}
