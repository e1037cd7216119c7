/*
 * Persistent singleton for the running player session. On the first Awake it copies score,
 * tentacles and the current wave out of the saved GameData, and later calls keep both this object
 * and GameData updated before saving. Saves also happen when the object is disabled and when the
 * application quits. Save failures are logged to the dev log and rethrown.
 */
using UnityEngine;
using UnityEngine.Advertisements;

using MITETOR.Unity.SushiSlap.Breakdown;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class PlayerStats : MonoBehaviour
    {
		/// 
		/// Member variables
		/// 
		
		public int wave;
		public bool shopVisited;
		public bool browsedUpgrades;
		public int notificationId;
		
		/// 
		/// tentacle regeneration fields
		/// 
		
		public int tentaclesLeft = 4;
		public int regenerationCooldownMinutes = 5;

        void Awake()
		{  
            // If this is the first instance of this object, save as static reference to be used by other objects
			if(instance == null)
			{
                instance = this;
                DontDestroyOnLoad(gameObject);
                // Only the surviving instance loads from GameData, so a duplicate never reads the
                // saved state in Awake.
                Initialize();
            }
            // If the static reference is already saved somewhere else, destroy current object
            else if(instance != this)
			{
                Destroy(gameObject);
			}
		}

		/// 
		/// Properties
		/// 

		public static PlayerStats instance { get; private set; }

		public int score { get; private set; }

		public int money { get; set; }

		public int experience { get; set; }

		public bool gameBought { get; set; }

		public bool notificationActive { get; private set; }

		public bool redemptionFlag { get; private set; }

        /// 
        /// Unity lifecycle methods
        /// 

        // Unity is destroying the whole application...
		void OnDisable()
		{
            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (System.Exception e)
            {
                Devlog.Append("Error encountered when doing an autosave...");
                Devlog.Append(e.Message);
                throw e;
            }
		}

        void OnApplicationQuit()
        {
            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (System.Exception e)
            {
                Devlog.Append("Error encountered when doing an autosave...");
                Devlog.Append(e.Message);
                throw e;
            }
        }
        
		/// 
		/// Loaded out methods
		/// 
		
		void Initialize()
		{
			GameData data = GamePersistenceUtil.currentGameData;
			score = data.score;
			tentaclesLeft = data.tentaclesLeft;
			if (data.isBattleTutorialCompleted)
			{
                // The wave equals the number of saved wave records, e.g. 3 records put the player
                // on wave index 3. Before the battle tutorial is finished it is 0.
                wave = data.campaignWaveScores.Count;
			}
			else
			{
				wave = 0;
			}
		}

		/// 
		/// Public methods
		/// 

		public void PullScore(BreakdownData breakdown)
		{
			// The score is added both here and in GameData so the two stay equal. The wave's
			// stored high score is raised only if this score beats it.
			score += breakdown.score;

            GamePersistenceUtil.currentGameData.score += breakdown.score;
            GamePersistenceUtil.currentGameData.UpdateWaveHighScore(breakdown.wave, breakdown.score);

            try
            {
                GamePersistenceUtil.SaveGame();
            }
            catch (System.Exception e)
            {
                Devlog.Append("Error encountered when getting score from breakdown scene...");
                Devlog.Append(e.Message);
                throw e;
            }
        }

        public void SetRedemptionFlag()
        {
            redemptionFlag = true;
        }

        public void RegenerateTentacles()
       {
            // Tentacles are restored to 4 both here and in GameData, then saved, and the
            // redemption flag set by SetRedemptionFlag is cleared.
            redemptionFlag = false;

            tentaclesLeft = 4;
            GamePersistenceUtil.currentGameData.tentaclesLeft = 4;
            GamePersistenceUtil.SaveGame();

            Devlog.Append("Regeneration successful");
		}

		public void OnAction(string identifier)
		{
			print ("Got action " + identifier);
			// Any identifier leads to a tentacle refill.
			RegenerateTentacles ();
		}
	}
}
