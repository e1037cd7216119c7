/*
 * Runs the enemy spawning for one battle as a singleton. In Awake it loads a wave prefab chosen by
 * the player's wave number, capped at MaxWaveIndex, and keeps its Wave. After WaveStart, Spawn
 * reschedules itself through Invoke, each tick drawing an enemy name from the wave and placing a
 * pooled enemy at its lane's spawn point, with firstEnemy placed first after its own pause. Waves
 * past the cap shorten the beat and raise enemy speed. StopSpawning, WaveEnd and Pause all cancel
 * pending Spawn calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.Pooling;

namespace MITETOR.Unity.SushiSlap.Battle.Spawning
{
	public class Spawner : MonoBehaviour
	{
		public const int MaxWaveIndex = 15;
		
		private static GameObject _instance = null;

		public bool spawn = true;
		public GameObject firstEnemy;
		public string enemyFolder = "Enemies";
		public string waveFolder = "Waves";
		public Transform spawnerPositions;
		public float firstEnemyPause = 2f;

		[SerializeField]
		private int MaxEnemiesInRoom = 24;

		Rig<Lanes> lanes = new Rig<Lanes>();

		Wave currentWave;

		Manager sceneManager { get { if (_sceneManager == null) { _sceneManager = FindObjectOfType<Manager>(); } return _sceneManager; } }

		Manager _sceneManager;

		#region Singleton properties

			public static Spawner instance
			{
				get 
				{ 
					return _instance == null ? null : _instance.GetComponent<Spawner>(); 
				}
			}

			void Awake ()
			{
				if (_instance == null)
				{
					_instance = gameObject;

					var waveIndex = PlayerStats.instance.wave;
					// For example, wave 20 loads the resource "Wave (15)" from the wave folder.
					waveIndex = waveIndex > MaxWaveIndex ? MaxWaveIndex : waveIndex;
					var waveGO = Instantiate<GameObject>(Resources.Load<GameObject>(waveFolder + "/Wave (" + waveIndex + ")"),
						transform.position, Quaternion.identity);
					waveGO.transform.SetParent(transform);
					currentWave = waveGO.GetComponent<Wave>();
				}
				else if (instance != this)
				{
					Destroy(gameObject);
				}
			}

		#endregion

		#region Public properties

			public float beat
			{
				get 
				{
					var value = currentWave.beat;
					if (PlayerStats.instance.wave > MaxWaveIndex)
					{
						// Integer division: wave 20 gives (20-15+1)/2 = 3, so the beat is
						// multiplied by 0.95^3, about 0.857; wave 16 already gives one step.
						var difference = (PlayerStats.instance.wave - MaxWaveIndex + 1) / 2;
						value *= Mathf.Pow(0.95f, difference);
					}
					return value;
				}
			}

			public float enemySpeedMultiplier
			{
				get 
				{
					var value = currentWave.speedMultiplier;
					if (PlayerStats.instance.wave > MaxWaveIndex)
					{
						// Wave 20 gives (20-15)/2 = 2, adding 0.10; wave 16 gives 0, so speed only
						// rises from wave 17.
						var difference = (PlayerStats.instance.wave - MaxWaveIndex) / 2;
						value += difference * 0.05f;
					}
					return value;
				}
			}

			public bool started { get; private set; }

			public bool ending { get; private set; }

		#endregion

		void Start ()
		{
			for (int i = 0; i < (int)Lanes.Max; i ++)
			{
		        lanes.Add((Lanes)i, 1, true);
		    }
		}

		void OnDestroy()
		{
			if (_instance == gameObject) _instance = null;
		}

		void Spawn ()
		{
			// Clears every pending Spawn so that only the one scheduled at the end stays, and
			// repeated calls never stack timers.
			while (IsInvoking("Spawn")) { CancelInvoke("Spawn"); }

			// take into account of the pause before we have our first enemy
			var time = firstEnemy == null ? beat : firstEnemyPause;

			// With spawn false nothing is placed, but the loop keeps rescheduling itself.
			if (spawn)
			{
				// upon starting, we will need to set up our firstEnemy, which has been spawned as of now
				// once we set our first enemy to be null, Spawn will revert to its original (random) behavior
				if (firstEnemy == null)
				{
					// Spawn a random enemy	
					Lanes lane; 

					if (Jaws.instance == null)
					{
						lane = lanes.GetValue(); 
					}
					else
					{
						lane = lanes.GetValue(lanes.IndexOf(Jaws.instance.lane));
					}

					var enemyName = currentWave.GetEnemy();

					// A null or one-character name skips placement for this tick while the timer
					// continues.
					if (enemyName != null && enemyName.Length > 1)
					{
						print(enemyName);
						// get the right position as spawning point
						var position = spawnerPositions.GetChild((int)lane).position;
						var enemyGO = PoolManager.instance.ReuseObject(Resources.Load<GameObject>(enemyFolder + "/" + enemyName),
							position, Quaternion.identity);

						var enemy = enemyGO.GetComponent<Enemy>();

						// Geist enemies need extra handling here
						switch (enemy.enemyType)
						{
							case EnemyType.Geist:
								var geist = enemy as Geist;
								// The clone coroutine runs on the Spawner, not on the Geist.
								StartCoroutine(geist.MakeClones(lane));
								enemy.lane = lane;
								break;
							default:
								enemy.lane = lane;
								break;
						}
					}
				}
				else
				{
					var lane = lanes.GetValue(); 
					// get the right position as spawning point
					var position = spawnerPositions.GetChild((int)lane).position;
					var enemyGO = PoolManager.instance.ReuseObject(firstEnemy,
						position, Quaternion.identity);

					var enemy = enemyGO.GetComponent<Enemy>();

					// Geist enemies need extra handling here
					switch (enemy.enemyType)
					{
						case EnemyType.Geist:
							var geist = enemy as Geist;
							StartCoroutine(geist.MakeClones(lane));
							enemy.lane = lane;
							break;
						default:
							enemy.lane = lane;
							break;
					}

					firstEnemy = null;
				}
			}
			
			Invoke("Spawn", time);
		}

		public void CheckForEndOfWave ()
		{
			// Ends the wave only once the deck is empty and no enemies remain.
			if (currentWave.isEmpty && Enemy.Count <= 0)
			{
				WaveEnd();
			}
		}

		public void PanpanReached (Enemy luckyGuy)
		{
			// when a guy slips past Panpan, a new guy is randomly added to linger
			if (luckyGuy.leaving) 
			{ 
				// Only an enemy that is leaving adds a replacement to the wave.
				currentWave.AddRandomEnemy(); 
			}
		}

		public void StopSpawning ()
		{
			while (IsInvoking("Spawn")) { CancelInvoke("Spawn"); }
		}

		public void WaveEnd ()
		{
			while (IsInvoking("Spawn")) { CancelInvoke("Spawn"); }
			while (IsInvoking("WaveEnd")) { CancelInvoke("WaveEnd"); }

			// The ending flag makes EndStage fire only once per battle.
			if (!ending)
			{
				ending = true;
				sceneManager.EndStage(Manager.Stages.Enemies);
			}
		}

		public void WaveStart ()
		{
			started = true;
			Enemy.ShifterSpeedPercentage = 1f;
			Spawn();
		}

		/// <summary>
		/// Must be started as a coroutine; it cancels spawning, waits duration, then schedules
		/// Spawn after spawnWaitTime.
		/// </summary>
		public System.Collections.IEnumerator Pause (float duration, float spawnWaitTime = 0)
		{
			while (IsInvoking("Spawn")) { CancelInvoke("Spawn"); }
			yield return new WaitForSeconds(duration);
			Invoke("Spawn", spawnWaitTime);
		}
	}
}
