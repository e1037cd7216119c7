/*
 * Keeps the running battle score and a per-enemy-type count table for the end-of-battle breakdown.
 * AddScore maps each action to its configured points, and SlappingCombo adds a combo bonus. The
 * score setter clamps at zero and mirrors the value to the on-screen text. CommitScore hands this
 * object to PlayerStats.PullScore and then destroys it, so it must come after all scoring.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;

namespace MITETOR.Unity.SushiSlap.Breakdown
{
	public class BreakdownData : MonoBehaviour
	{
		private static GameObject _instance = null;
		public static BreakdownData instance { get { return (_instance == null) ? null : _instance.GetComponent<BreakdownData>(); } }
		
		#region Actions
		/// <summary>
		/// These are the points added per action. Every value is added the same way, so a negative
		/// setting such as one for lost health lowers the score.
		/// </summary>
		[SerializeField]
		private int slappedEnemyScore;
		[SerializeField]
		private int hookedEnemyScore;
		
		[SerializeField]
		private int frozeEnemyScore;
		[SerializeField]
		private int ignitedEnemyScore;
		
		[SerializeField]
		private int madeSushiScore;
		[SerializeField]
		private int madeExcessSushiScore;
		[SerializeField]
		private int madeSuperSushiScore;
		[SerializeField]
		private int lostHealthScore;
		
		[SerializeField]
		private int slapComboSteady;
		[SerializeField]
		private int slapComboJump;
		#endregion
		
		public Dictionary<EnemyType, int> enemies { get; private set; }
		
		[SerializeField]
		private Text scoreText;
		private int _score;
		public int score
		{
			get { return _score; }
			// Clamps to zero and refreshes scoreText on every change, so scoreText must be
			// assigned before any score is added.
			private set
			{
				_score = value;
				
				if(_score < 0)
				{
					_score = 0;
				}
				
				scoreText.text = _score.ToString();
			}
		}
		
		public int money { get; set; }
		
		public bool newWave { get; private set; }
		public int wave { get; private set; }
		
		private void Awake()
		{
			if(_instance == null)
			{
				_instance = gameObject;
				enemies = new Dictionary<EnemyType, int>();
				
				// Seeds the table with a zero count for each EnemyType cast from 0 through 11.
				for(int i = 0; i < (int)EnemyType.Max; ++i)
				{
					if(enemies.ContainsKey((EnemyType)i) == false)
					{
						enemies.Add((EnemyType)i, 0);
					}
				}
				
				// Both values are read once, in Awake. newWave is true when GameData does not
				// already contain the current wave.
				wave = PlayerStats.instance.wave;
				newWave = !GameData.current.ContainsWave(PlayerStats.instance.wave);
			}
			else
			{
				Destroy(gameObject);
			}
		}
		
		private void OnDestroy()
		{
			if(_instance == this)
			{
				_instance = null;
			}
		}
		
		public void AddScore(ActionTypes action)
		{
			// Actions not listed here leave the score unchanged.
			switch(action)
			{
				case ActionTypes.SlappedEnemy:
					score += slappedEnemyScore;
					break;
					
				case ActionTypes.HookedEnemy:
					score += hookedEnemyScore;
					break;
					
				case ActionTypes.FrozeEnemy:
					score += frozeEnemyScore;
					break;
					
				case ActionTypes.IgnitedEnemy:
					score += ignitedEnemyScore;
					break;
					
				case ActionTypes.MadeSushi:
					score += madeSushiScore;
					break;

				case ActionTypes.MadeExcessSushi:
					score += madeExcessSushiScore;
					break;
					
				case ActionTypes.MadeSuperSushi:
					score += madeSuperSushiScore;
					break;
					
				case ActionTypes.LostHealth:
					score += lostHealthScore;
					break;
			}
		}
		
		/// <summary>
		/// For number 7: first = 4 and second = (6) / 3 = 2, giving 4 steady bonuses plus 2 jump
		/// bonuses. Below 3, first goes negative, and the setter stops the score from dropping
		/// below zero.
		/// </summary>
		public void SlappingCombo(int number)
		{
			int first = number - 3;
			int second = (number - 1) / 3;
			
			score += (first * slapComboSteady) + (second * slapComboJump);
		}
		
		public void CommitScore()
		{
			PlayerStats.instance.PullScore(this);
			Destroy(gameObject);
		}
	}
}
