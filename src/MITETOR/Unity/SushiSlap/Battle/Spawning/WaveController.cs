/*
 * Serves as an abstract base for wave logic on an object that also needs a PoolRequest. Subclasses
 * supply beat, count and Initialize(seed), GetEnemy draws from the enemies Rig, and the
 * parameterless Reinitialize reruns Initialize with the stored seed.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.SceneTransition;
using MITETOR.Unity.Pooling;

namespace MITETOR.Unity.SushiSlap.Battle.Spawning
{
	[RequireComponent(typeof(PoolRequest))]
	public abstract class WaveController : MonoBehaviour
	{
		public int seed { get; protected set; }

		public string nextScene { 
			get { return NextScene; }
			protected set { NextScene = value; }
		}
		[SerializeField]
		protected string NextScene;

		public Spawner spawner { get { return Spawner.instance; } }
		
		
		
		public abstract float beat { get; }

		public abstract int count { get; }
		
		protected Rig<string> enemies = new Rig<string>();

		[SerializeField]
		protected string enemyFolder;

		public abstract void Initialize (int seed);

		public virtual string GetEnemy ()
		{
			return enemies.GetValue();
		}

		public virtual void Reinitialize (int seed)
		{
			Initialize(seed);
		}

		public virtual void Reinitialize ()
		{
			// The seed is only set by subclasses; if none sets it, this reinitializes with 0.
			Reinitialize(seed);
		}
	}
}
