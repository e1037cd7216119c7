/*
 * Persistent singleton holding difficulty and hook settings. The first instance survives scene
 * loads, and later copies destroy themselves in Awake.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.GameManagement
{
    public class PlayerPreferences : MonoBehaviour
    {
		// Difficulties
		public int hookIndex;
		public Difficulty gameDifficulty;
		public Difficulty puzzleDifficulty;
		public Difficulty trainingDifficulty;

		void Awake()
		{
			if(instance == null)
			{
				instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if(instance != this)
			{
				Destroy(gameObject);
			}
		}

        public static PlayerPreferences instance { get; private set; }
    }
}
