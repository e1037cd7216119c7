/*
 * Holds one wave's serialized settings and turns them into a deck of enemy resource names in
 * Awake. The deck gets the two normal enemy counts, plus each other enemy type with its count,
 * mapped to a prefab name through enemyTypes. Spawner draws names with GetEnemy, uses isEmpty to
 * detect the wave's end and calls AddRandomEnemy to insert one extra enemy.
 */
using UnityEngine;
using System.Collections;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Collections;
using System.Collections.Generic;

namespace MITETOR.Unity.SushiSlap.Battle.Spawning
{
	public class Wave : MonoBehaviour
	{
		[System.Serializable]
		internal struct WaveInfo
		{
			[SerializeField]
			int _index;
			[SerializeField]
			string _name;
			[SerializeField]
			float _beat;
			[SerializeField]
			float _enemySpeedMultiplier;
			[SerializeField]
			int _normalEnemy1Count;
			[SerializeField]
			int _normalEnemy2Count;
			[SerializeField]
			List<EnemyDistributions> _otherEnemyDistributions;

			public int index
			{
				get { return _index; }
			}

			public string name
			{
				get { return _name; }
			}

			public float initialBeat
			{
				get { return _beat; }
			}

			public float speedMultiplier
			{
				// An unset, zero or negative multiplier reads as 1.
				get { return _enemySpeedMultiplier > float.Epsilon ? _enemySpeedMultiplier : 1; }
			}

			public int normalEnemy1Count
			{
				get { return _normalEnemy1Count; }
			}

			public int normalEnemy2Count
			{
				get { return _normalEnemy2Count; }
			}

			public EnemyDistributions[] otherEnemyDistributions
			{
				// ToArray builds a new array on every read.
				get { return _otherEnemyDistributions.ToArray(); }
			}
		}

		[System.Serializable]
		internal struct EnemyDistributions
		{
			[SerializeField]
			EnemyType _enemyType;
			[SerializeField]
			int _count;

			public EnemyType enemyType
			{
				get { return _enemyType; }
			}

			public int count
			{
				get { return _count; }
			}
		}

		private static IDictionary<EnemyType, string> _enemyTypes = null;
		/// <summary>
		/// Built once on first use; an enemy type missing from this map makes the indexer throw
		/// KeyNotFoundException.
		/// </summary>
		static IDictionary<EnemyType, string> enemyTypes
		{
			get
			{
				if (_enemyTypes == null)
				{
					_enemyTypes = new Dictionary<EnemyType, string>();
					_enemyTypes.Add(EnemyType.Crocodile, "Enemy Crocodile");
					_enemyTypes.Add(EnemyType.Eel, "Enemy Fast 2");
					_enemyTypes.Add(EnemyType.Geist, "Enemy Geist");
					_enemyTypes.Add(EnemyType.Shark, "Enemy Big 1");
					_enemyTypes.Add(EnemyType.Shifter, "Enemy Shifter");
					_enemyTypes.Add(EnemyType.Turtle, "Enemy Turtle");
					_enemyTypes.Add(EnemyType.Walrus, "Enemy Walrus");
				}

				return _enemyTypes;
			}
		}

		[SerializeField]
		WaveInfo waveInfo;

		public int index { get { return waveInfo.index; } }
		
		public string name { get { return waveInfo.name; } }

		public float beat { get { return waveInfo.initialBeat; } }

		public float speedMultiplier { get { return waveInfo.speedMultiplier; } }
		
		IDeck<string> enemies;

		void Awake ()
		{
			// Deck is a great mental model for stuff like this!
			enemies = new Deck<string>();
			var others = waveInfo.otherEnemyDistributions;
			enemies.DeepAdd("Enemy Normal 1", waveInfo.normalEnemy1Count, true);
			enemies.DeepAdd("Enemy Normal 2", waveInfo.normalEnemy2Count, true);
			foreach(var enemyDistribution in others)
			{
				enemies.DeepAdd(enemyTypes[enemyDistribution.enemyType], enemyDistribution.count, true);
			}
		}

		// According to settings for each respective wave, randomly add an enemy
		public void AddRandomEnemy ()
		{
			print ("debug");
			var others = waveInfo.otherEnemyDistributions;
			// Randomly pick one of the other enemies or one of the two normal enemies
			var selection = Random.Range(0, others.Length + 2);
			if (selection < others.Length)
			{
				enemies.ShallowAdd(enemyTypes[others[selection].enemyType], 1, true);
			}
			else if (selection % 2 == 0)
			{
				enemies.ShallowAdd("Enemy Normal 1", 1, true);
			}
			else
			{
				enemies.ShallowAdd("Enemy Normal 2", 1, true);
			}
 		}

		public bool isEmpty { get { return enemies.isEmpty; } }

		public string GetEnemy ()
		{
			var value = enemies.Draw(false);
			print(value);

			return value;
		}
	}
}
