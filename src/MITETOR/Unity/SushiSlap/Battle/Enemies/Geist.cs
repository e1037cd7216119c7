/*
 * An Enemy that spawns clone enemies in the other lanes and takes them down with it. MakeClones
 * fills the clones array. DestroySelf destroys any still active clone, with no death animation,
 * before running its own death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
	public class Geist : Enemy
	{
		public const string ClonePrefabName = "Enemy Geist Clone";

		private GeistClone[] clones = new GeistClone[3];

		public override void DestroySelf( bool playerInitiated, bool playDeathAnimation = true )
		{
			for (int i = 0; i < clones.Length; ++i)
			{
				if ( clones[ i ] != null && clones[i].gameObject.activeSelf )
				{
					clones[ i ].DestroySelf( playerInitiated, false );
				}
				else{}
			
				// Each slot is cleared, so a reused Geist starts without old clones.
				clones[ i ]	=	null;
			}

			base.DestroySelf( playerInitiated, playDeathAnimation );
		}

		#region Coroutines.

		public IEnumerator MakeClones( Lanes lane )
		{
			int nextIndex = 0;

			for ( int i = 0; i < (int)Lanes.Max; ++i )
			{
				if ( i != (int)lane )
				{
					GameObject prefab = Resources.Load<GameObject>( spawner.enemyFolder + '/' + ClonePrefabName );
					GameObject temp = Instantiate( prefab, spawner.spawnerPositions.GetChild( i ).position, Quaternion.identity );
					// nextIndex skips this Geist's own lane, filling the slots in lane order.
					clones[ nextIndex ] = temp.GetComponent<GeistClone>();
					clones[ nextIndex ].geistParent = this;

					++nextIndex;
				}
				else{}
			}

			yield break;
		}
		#endregion
	}
}
