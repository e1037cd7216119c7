/*
 * Slaps queued enemies one at a time. AddTarget queues an enemy when SushiManager allows it. Each
 * frame MovementBehaviour eases the tip back to rest, then takes the next live target and starts
 * SlapAnimation, whose wind-up runs with the Animator enabled, which freezes tip motion. The
 * Animator's Slapping bool then drives the tip to the target, a hit and Retract. All tentacles
 * share a static queue whose front is instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Sushi;

namespace MITETOR.Unity.SushiSlap.Battle.Defenses
{
	[RequireComponent( typeof( AudioSource ) )]
	[RequireComponent( typeof( Animator ) )]
	public class Tentacle : MonoBehaviour
	{
		#region Class members.

		// Constants.
		public const float DAMAGE = 1.0f;

		// Exposed fields.
		public Lanes lane;

		/// <summary>
		/// Fraction of a lerp covered per second; at 4 the tip crosses in 0.25 s.
		/// </summary>
		public float lerpingSpeed;
		public Transform Origin;
		public Transform tip;
		public AnimationClip windUpAnimationClip;

		// Non-serialized fields.
		private float lerpIndex;

		private Vector3 retractPoint;
		private AudioSource _sound;
		private Animator _windUpAnimator;

		#region Class properties.

		public static Tentacle instance { get { return instances.Peek(); } }

		#endregion

		#region Class methods.

		public static void ClearAllTargets()
		{
			foreach( Tentacle item in instances )
			{
				item.ClearTargets();
			}
		}

		#endregion

		#region Static fields.

		private static Queue<Tentacle> instances = new Queue<Tentacle>();

		#endregion

		#endregion

		#region Instance members.

		#region Instance properties.

		// Properties.
		public Vector3 origin { get; private set; }

		public Enemy target { get; private set; }

		public Queue<Enemy> targets { get; private set; }

		public bool slapping { get { return windUpAnimator.GetBool( "Slapping" ); } }

		private AudioSource sound	{ get { if ( _sound == null )				{ _sound = GetComponent<AudioSource>();				} return _sound; } }
		private Animator windUpAnimator	{ get { if ( _windUpAnimator == null )		{ _windUpAnimator = GetComponent<Animator>();		} return _windUpAnimator; } }

		private SushiManager sushiManager { get { return SushiManager.instance; } }

		#endregion

		#region Instance methods.

		// Methods.
		private void Start()
		{
			instances.Enqueue( this );

			targets = new Queue<Enemy>();

			origin = Origin.position;

			// Kept disabled between slaps, since MovementBehaviour only moves the tip while the
			// Animator is off.
			windUpAnimator.enabled = false;
		}

		private void OnDestroy()
		{
			// Rotates entries to the back until this one is dequeued, removing it while the rest
			// keep their cyclic order.
			if ( instances.Contains( this ) )
			{
				Tentacle front = instances.Dequeue();

				while ( front != this )
				{
					instances.Enqueue( front );

					front = instances.Dequeue();
				}
			}
		}

		private void Update()
		{
			MovementBehaviour();
		}

		private void MovementBehaviour()
		{
			if ( !windUpAnimator.enabled )
			{
				lerpIndex	+=	Time.deltaTime * lerpingSpeed;

				if ( slapping )
				{
					tip.position = Vector3.Lerp( origin, target.transform.position, lerpIndex );

					// The strike lands once the lerp completes; a target deactivated meanwhile
					// takes no damage, but the tip still retracts.
					if ( lerpIndex >= 1.0f )
					{
						if ( target.gameObject.activeSelf )
						{
							target.TakeDamage( DAMAGE, tip.gameObject );
						}
						else{}

						Retract();
					}
					else{}
				}
				else
				{
					if ( lerpIndex < 1.0f )
					{
						tip.position = Vector3.Lerp( retractPoint, origin, lerpIndex );
					}
					else
					{
						// Clamped at 1 so the tip rests at origin while it waits for a target.
						lerpIndex = 1.0f;

						tip.position = origin;

						if ( sushiManager.sushi > 0 )
						{
							if ( targets.Count > 0 )
							{
								Enemy nextTarget	=	targets.Dequeue();

								// Targets whose collider is off, such as enemies that are dying,
								// leaving or flashing, are dropped without a slap.
								if ( nextTarget.gameObject.GetComponent<Collider2D>().enabled  )
								{
									StartCoroutine( SlapAnimation( nextTarget ) );
								}
								else{}
							}
							else{}
						}
						else
						{
							targets.Clear();
						}
					}
				}
			}
			else{}
		}

		private void Retract()
		{
			retractPoint = tip.position;

			lerpIndex = 0.0f;

			windUpAnimator.SetBool( "Slapping", false );

			target = null;
		}

		public void AddTarget( Enemy target )
		{
			if ( sushiManager.CanISlap( targets.Count, slapping, target.powerupInteraction.frozen ) )
			{
				sound.Play();

				targets.Enqueue( target );

				// Takes the front entry off the shared queue and appends this tentacle.
				instances.Dequeue();
				instances.Enqueue( this );
			}
			else{}
		}

		public void ClearTargets()
		{
			targets.Clear();
		}

		public IEnumerator SlapAnimation( Enemy target )
		{
			this.target		=	target;

			// Zeroed so the strike lerp starts at origin; MovementBehaviour does not advance it
			// while the Animator is enabled.
			lerpIndex = 0.0f;

			windUpAnimator.enabled = true;

			yield return new WaitForEndOfFrame();

			windUpAnimator.SetBool( "Slapping", true );

			yield return new WaitForSeconds( windUpAnimationClip.length );

			// Disabling the Animator again resumes MovementBehaviour, which now sees slapping and
			// starts the strike lerp.
			windUpAnimator.enabled = false;
		}

		#endregion

		#endregion
	}
}
