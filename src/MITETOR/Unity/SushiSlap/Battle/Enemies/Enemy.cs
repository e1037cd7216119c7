/*
 * Base for pooled enemies that walk toward Panpan, are slapped back by tentacles, steal sushi on
 * arrival and then retreat and despawn. Each enemy with a lane sits in a static per-lane list that
 * the lane setter keeps current. The pool calls OnObjectInstantiation once, which runs Start to
 * copy the inspector stats, then OnObjectReuse on each spawn to reset animators, components and
 * state. Each frame Update reads powerup states before moving. Damage runs through TakeDamage,
 * then the health setter, then DestroySelf, which notifies Spawner and either plays DeathAnimation
 * or calls Destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;
using MITETOR.Unity.SushiSlap.Battle.Display;
using MITETOR.Unity.SushiSlap.Battle.Spawning;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
using MITETOR.Unity.SushiSlap.Breakdown;
using MITETOR.Unity.SushiSlap.CameraEffects;
using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap.Battle.Enemies
{
	[RequireComponent( typeof( PowerupInteraction ) )]
	public class Enemy : TouchInteractable
	{
		#region Class members.

		protected const int DEFAULT_FLASH_FRAMES				=	5;
		protected const float DEFAULT_FLASH_FRAME_LENGTH		=	0.05f;
		protected const float KNOCKBACK_DISTANCE				=	0.1f;
		protected const float LEAVING_DISTANCE					=	10.0f;
		protected const float LEAVING_PAUSE						=	1.0f;
		protected const float LEAVING_SPEED_BOOST				=	-12.0f;
		protected const float SCREEN_SHAKE_DEGREE				=	0.15f;
		protected const float HIT_PAUSE							=	1.0f;
		protected const float HIT_DISPLACEMENT					=	2.0f;

		public const float ENEMY_MONEY_BONUS					=	1.2f;
		public const float SPEED_UNIT							=	0.65f;
		public const float SCREEN_SHAKE_DURATION				=	0.15f;
		
		/// <summary>
		/// Inspector stats; Start copies them into the protected initial values that
		/// StateInitializations reapplies on each reuse.
		/// </summary>
		public EnemyType				_EnemyType;
		public int						InitialAttack	=	1;
		public float					InitialHealth	=	1.0f;
		public float					InitialSpeed	=	1.0f;
		public int						InitialSushiSteal;

		public GameObject				aura;
		public GameObject				carriedTentacle;
		/// <summary>
		/// Clip i belongs to Death integer i + 1 on the death animator; 0 is the idle value.
		/// </summary>
		public AnimationClip[]			deathAnimationClips	=	new AnimationClip[0];
		public Animator					deathAnimator;
		public Renderer					renderer;
		public GameObject				slapIndicator;
		public AnimationClip			slapIndicatorAnimation;
		public SkeletonAnimation		spineAnimator;
		public float					spineTimeScaleMultiplier	=	1.0f;

		protected	Collider2D						_collider;
		protected	float							_health;
		/// <summary>
		/// Starts as None; write it only through lane so the per-lane lists stay in step.
		/// </summary>
		private		Lanes							_lane = Lanes.None;
		protected	PowerupInteraction				_powerupInteraction;

		protected	int							initialAttack;
		protected	float						initialHealth;
		protected	float						initialSpeed;
		protected	int							initialSushiSteal;

		protected	Quaternion					quaternionOrigin;
		protected	Quaternion					imageQuaternion;
		/// <summary>
		/// Stays zero until Start records the image scale; StateInitializations restores the image
		/// only once it is set.
		/// </summary>
		protected	Vector3						imageScale = Vector3.zero;

		protected	BreakdownData				_breakdownData;
		
	 	/// <summary>
	 	/// Sums every per-lane list, so only enemies holding a lane below Lanes.Max are counted.
	 	/// </summary>
	 	public static	int						Count							{	get	{ int res = 0; for ( int i = 0; i < UnorderedActiveObjectsByLane.Length; i++ )	{	res += UnorderedActiveObjectsByLane[ i ].Count;	} return res; }	}
	 	/// <summary>
	 	/// Multiplied with ShifterSpeedPercentage into SpeedPercentage: 0.5 and 0.8 give 0.4 times
	 	/// normal speed.
	 	/// </summary>
	 	public	static	float					MochiSpeedPercentage			=	1.0f;
		public	static	float					ShifterSpeedPercentage			=	1.0f;
		/// <summary>
		/// Four lists indexed by (int)Lanes; only the lane setter adds and removes entries.
		/// </summary>
		public	static	readonly	List<Enemy>[] UnorderedActiveObjectsByLane	=	{
																					new List<Enemy>(),
																					new List<Enemy>(),
																					new List<Enemy>(),
																					new List<Enemy>()
																				};

		/// <summary>
		/// Doubles while Kraken is active: 0.1 becomes 0.2, just as ScreenShakeDegree goes from
		/// 0.15 to 0.3.
		/// </summary>
		protected static	float	KnockbackDistance																										{	get	{ return KNOCKBACK_DISTANCE * ( Kraken.Activated ? 2.0f : 1.0f ); }	}
		public static		float	SpeedUnit																												{	get	{ return Panpan.instance.enemySpeedUnit; }	}
		public static		float	SpeedPercentage																											{	get	{ return MochiSpeedPercentage * ShifterSpeedPercentage; }	}
		public static		float	ScreenShakeDegree																										{	get	{ return SCREEN_SHAKE_DEGREE * ( Kraken.Activated ? 2.0f : 1.0f ); }	}
		#endregion

		#region Instance members.
		//	Public instance variables:
		public	Lanes					lane
		{
			get	{ return _lane; }
			set
			{
				// Leaves the old lane's list first, then joins the new one; a lane not below
				// Lanes.Max joins no list, and a second add is refused with a log.
				if ( _lane < Lanes.Max )
				{
					UnorderedActiveObjectsByLane[ (int)_lane ].Remove( this );
				}

				_lane = value;

				if ( _lane < Lanes.Max )
				{
					if ( !UnorderedActiveObjectsByLane[ (int)_lane ].Contains( this ) )
					{
						UnorderedActiveObjectsByLane[ (int)_lane ].Add( this );
					}
					else
					{
						print( "DEBUG - Enemy:lane:get\nWarning: " + gameObject.name + "'s Enemy component tried to add itself to the " + _lane + " UnorderedActiveObjects list more than once.\nThe object will not be added." );
					}
					
				}
				else{}
			}
		}

		//	Public properties:
		public int						attack						{	get;	protected set;	}
		public EnemyType				enemyType					{	get;	protected set;	}
		public float					speed						{	get;	protected set;	}
		public int						sushiSteal					{	get;	protected set;	}
		public bool						dead						{	get;	protected set;	}
		public bool						invulnerable				{	get;	protected set;	}
		public bool						leaving						{	get;	protected set;	}
		public bool						paused						{	get;	protected set;	}

		//	Protected and private properties:
		public	Collider2D				collider
		{
			get
			{
				if ( _collider == null )
				{
					_collider = GetComponent<Collider2D>();
				}

				return _collider;
			}
		}

		public	float					health														//	Current health value.
		{
			get { return _health; }
			// Caps at initialHealth and treats anything at or below float.Epsilon as death: with 1
			// health, a hit of 1 sets 0 and calls DestroySelf(true), so any drop to zero counts as
			// player-initiated.
			protected set
			{
				_health = value;		//	Sets health to 'value'.

				//	'Clamps' health to values between 0 and 100%
				if ( _health >= initialHealth )
				{
					_health = initialHealth;
				}
				else{}

				if ( _health <= float.Epsilon )
				{
					_health = 0.0f;

					DestroySelf( true );
				}
				else{}
			}
		}

		public PowerupInteraction powerupInteraction
		{
			get
			{
				if ( _powerupInteraction == null )
				{
					_powerupInteraction = GetComponent<PowerupInteraction>();
				}

				return _powerupInteraction;
			}
		}

		public	int						money						{	get	{ return 0; }	}

		protected BreakdownData			breakdownData
		{
			get
			{
				if ( _breakdownData == null )
				{
					_breakdownData = FindObjectOfType<BreakdownData>();
				}
				else{}

				return _breakdownData;
			}
		}

		protected GameObject image							{	get	{ return renderer != null ? renderer.gameObject : null; }	}
		protected Panpan panpan								{	get	{ return Panpan.instance; }	}
		protected Piranha piranha							{	get	{ return Piranha.instance; }	}
		protected SushiManager sushiManager					{	get	{ return SushiManager.instance; }	}
		protected Spawner spawner							{	get	{ return Spawner.instance; }	}
		
		//	Protected and private methods:
		protected override void Start()
		{
			base.Start();

			enemyType		=	_EnemyType;

			initialAttack	=	InitialAttack;
			initialHealth	=	InitialHealth;
			initialSpeed	=	InitialSpeed;
			initialSushiSteal	=	InitialSushiSteal;

			// Stores the image's scale and rotation so StateInitializations can undo changes on
			// reuse.
			imageScale		=	image.transform.localScale;
			imageQuaternion	=	image.transform.rotation;
		}
		
		protected virtual void Update()
		{
			// Powerup states are updated first so this frame's movement sees them.
			ReadPowerupInteraction();
			
			MovementBehaviour();
		}

		protected virtual void OnDisable()
		{
			// Goes through the setter, so the list of the lane it had drops it.
			lane = Lanes.None;
		}

		protected virtual void OnEnable()
		{
			powerupInteraction.enabled = true;
		}

		protected virtual void OnTriggerEnter2D( Collider2D col )
		{
			// The aura is only ever shown here; ComponentInitializations hides it again on reuse.
			if ( col.CompareTag( "inRange" ) && aura != null )
			{
				aura.SetActive( true );
			}
			else{}
		}

		protected virtual void AnimatorInitializations()
		{
			if ( deathAnimator != null )
			{
				deathAnimator.SetInteger( "Death", 0 );

				deathAnimator.enabled = false;
			}
			else
			{
				print( "DEBUG - Enemy:AnimatorInitializations\nWarning: " + gameObject.name + " was initialized without a death animator reference.\n" + gameObject.name + " will not perform death animations." );
			}
			
			if ( spineAnimator != null )
			{
				spineAnimator.loop = true;

				spineAnimator.timeScale = 1.0f;

				spineAnimator.enabled = true;
			}
			else
			{
				print( "DEBUG - Enemy:AnimatorInitializations\nERROR: " + gameObject.name + " tried to initialize without a Spine animator reference!\n" + gameObject.name + " will automatically be destroyed." );

				Destroy();
			}
		}
		
		protected virtual void ComponentInitializations()
		{
			if ( aura != null )
			{
				aura.SetActive( false );
			}
			else{}

			if ( carriedTentacle != null )
			{
				carriedTentacle.SetActive( false );
			}
			else{}
		
			if ( slapIndicator != null )
			{
				slapIndicator.SetActive( false );
			}
			else{}
			
			if ( powerupInteraction != null )
			{
				powerupInteraction.enabled = true;

				powerupInteraction.Activate();
			}
			else{}
			
			// Re-enabled because DeathAnimation, PanpanReached and Flash turn the collider off.
			if ( collider != null )
			{
				collider.enabled = true;
			}
			else
			{
				print( "DEBUG - Enemy:ComponentInitializations\nERROR: " + gameObject.name + " tried to initialize without a collider reference!\n" + gameObject.name + " will automatically be destroyed." );

				Destroy();
			}
			
			if ( renderer != null )
			{
				renderer.enabled = true;
			}
			else
			{
				print( "DEBUG - Enemy:ComponentInitializations\nERROR: " + gameObject.name + " tried to initialize without a renderer reference!\n" + gameObject.name + " will automatically be destroyed." );
				
				Destroy();
			}
		}
		
		protected virtual void StateInitializations()
		{
			dead		=	false;
			invulnerable=	false;
			leaving		=	false;
			paused		=	false;

			// Unit scale undoes the horizontal flips MovementBehaviour applies to localScale.
			transform.localScale	=	Vector3.one;
			transform.rotation	=	quaternionOrigin;

			if ( Mathf.Abs( imageScale.x ) > float.Epsilon )
			{
				image.transform.localScale =	imageScale;
				image.transform.rotation = imageQuaternion;
			}
			else{}
		
			attack		=	initialAttack;
			health		=	initialHealth;
			speed		=	initialSpeed;
			sushiSteal	=	initialSushiSteal;
		
			lane		=	Lanes.None;
		}
		
		protected virtual void MovementBehaviour()
		{
			// Paused or inactive enemies skip walking, but their powerup interaction still gets
			// its movement step.
			if ( gameObject.activeSelf && !paused )
			{
				float oldX	=	transform.position.x;

				if ( !leaving && powerupInteraction != null && powerupInteraction.enabled )
				{
					// Heads along the angle to Panpan with magnitude speed × SpeedUnit ×
					// SpeedPercentage × the spawner multiplier, for example 2 × 0.5 × 0.4 × 1 =
					// 0.4; leaving is false here, so the boost factor is 1.
					transform.Translate( MITETOR.Unity.Math.Mattf.DirectionVector( Mathf.Atan2( panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x ), speed * SpeedUnit * SpeedPercentage * Spawner.instance.enemySpeedMultiplier * ( leaving ? LEAVING_SPEED_BOOST : 1.0f ), true ) );
					powerupInteraction.MovementBehaviour();
				}
				else
				{
					// Used while leaving or without an enabled powerup interaction; leaving
					// multiplies the step by -12, so the enemy moves away from Panpan twelve times
					// as fast.
					transform.Translate( Math.Mattf.DirectionVector( Mathf.Atan2( panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x ), speed * SpeedUnit * SpeedPercentage * Spawner.instance.enemySpeedMultiplier * ( leaving ? LEAVING_SPEED_BOOST : 1.0f ), true ) );

					if ( leaving )
					{
						// Once 10 units from Panpan, a leaving enemy despawns without counting as
						// a player kill.
						if ( ( panpan.transform.position - transform.position ).magnitude >= LEAVING_DISTANCE )
						{
							DestroySelf( false );
						}
						else{}
					}
					else{}
				}
				
				// Mirrors the object when it moved horizontally against the sign of its x scale.
				float orientation = MITETOR.Unity.Math.Mattf.Sign( transform.position.x - oldX);
				bool flip = Mathf.Abs( orientation ) > float.Epsilon && MITETOR.Unity.Math.Mattf.Sign( transform.localScale.x ) != orientation;

				if ( flip )
				{
					transform.localScale = new Vector3( transform.localScale.x * -1.0f, transform.localScale.y, transform.localScale.z );
				}
				else{}
			}
			else
			{
				powerupInteraction.MovementBehaviour();
			}
		}
		
		protected void ReadPowerupInteraction()
		{
			if ( powerupInteraction != null && powerupInteraction.enabled )
			{
				powerupInteraction.DetermineStates();
			}
			else{}
		}
		
		public virtual void DestroySelf( bool playerInitiated, bool playDeathAnimation = true )
		{
			// These two run on every call, even for an enemy already dead; the dead flag keeps the
			// rest from running twice.
			powerupInteraction.Deactivate();
			lane	=	Lanes.None;

			if (!dead)
			{
				dead	=	true;

				if ( playerInitiated )
				{
					// Player kills feed the slap combo and the per-type kill tally.
					SlapCounter.instance.Increment();

					++breakdownData.enemies[ enemyType ];

					// A coroutine needs an active object, so inactive enemies and calls asking for
					// no animation go straight to the wave check and Destroy.
					if ( gameObject.activeSelf && playDeathAnimation )
					{
						StartCoroutine( DeathAnimation() );
					}
					else
					{
						spawner.CheckForEndOfWave();
						Destroy();
					}
				}
				else
				{
					// An enemy leaving Panpan is reported to the spawner instead of checking for
					// the wave's end.
					if ( leaving )
					{
						spawner.PanpanReached( this );
					}
					else
					{
						spawner.CheckForEndOfWave();
					}

					Destroy();
				}
			}
			else{}
		}
		
		public virtual void PanpanReached()
		{
			if ( !panpan.dead )
			{
				Devlog.Append( "An enemy has attacked Panpan." );
				
				sushiManager.RemoveSushi( sushiSteal );
				
				if ( carriedTentacle != null )
				{
					carriedTentacle.SetActive(true);
				}
				else{}
				
				if ( spineAnimator != null )
				{
					spineAnimator.timeScale = 2.5f;
				}
				
				// Off so the retreating enemy can no longer be slapped; Tentacle also drops
				// targets whose collider is off.
				collider.enabled	=	false;
				
				leaving				=	true;
				// Set directly because Pause refuses leaving enemies; Unpause after LEAVING_PAUSE
				// (1 s) lets MovementBehaviour start the retreat.
				paused				=	true;

				foreach ( Enemy item in Object.FindObjectsOfType<Enemy>() )
				{
					if ( item != this )
					{
						item.OtherReachedPanpan();
					}
				}
				
				Invoke( "Unpause", LEAVING_PAUSE );
			}
			else{}
		}

		public virtual void OtherReachedPanpan()
		{
			Pause( HIT_PAUSE );

			// A negative distance pushes the enemy 2 units away from Panpan, even when Pause
			// refused because this enemy is leaving.
			transform.Translate( MITETOR.Unity.Math.Mattf.DirectionVector( Mathf.Atan2( panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x ), -1.0f * HIT_DISPLACEMENT, false ) );
		}
		
		public void Pause( float pauseDuration = float.PositiveInfinity )
		{
			if ( !leaving )
			{
				paused	=	true;
				
				// The infinite default schedules no Unpause, so the enemy stays paused until
				// Unpause is called.
				if ( pauseDuration < float.PositiveInfinity )
				{
					Invoke( "Unpause", pauseDuration );
				}
				else{}
			}
			else
			{
				print( "DEBUG - Enemy:Pause\nWarning: " + gameObject.name + " cannot be paused while carrying out its leaving procedure." + gameObject.name + " will not be paused." );
			}
		}
		
		public virtual void TakeDamage( float amount, GameObject source = null )
		{
			if ( source == null )
			{
				source	=	gameObject;
			}
			else{}

			if ( !invulnerable )
			{
				if ( source.CompareTag( "Tentacle" ) )
				{
					// Frozen enemies are destroyed at once, scoring FrozeEnemy, with no death
					// animation and no sushi cost.
					if ( powerupInteraction.frozen )
					{
						CameraShake cameraShake = Camera.main.gameObject.GetComponent<CameraShake>();

						cameraShake.StartShake( SCREEN_SHAKE_DURATION, ScreenShakeDegree, 0.0f );

						BreakdownData.instance.AddScore( ActionTypes.FrozeEnemy );

						if ( piranha != null )
						{
							powerupInteraction.Interact( piranha, piranha.gameObject );
						}
						else{}

						DestroySelf( true, false );
					}
					else if ( sushiManager.sushi > 0 || Piranha.Armed )
					{
						CameraShake cameraShake = Camera.main.gameObject.GetComponent<CameraShake>();

						cameraShake.StartShake(SCREEN_SHAKE_DURATION, ScreenShakeDegree, 0.0f);

						if ( piranha != null )
						{
							powerupInteraction.Interact( piranha, piranha.gameObject );
						}
						else{}

						transform.Translate( Math.Mattf.DirectionVector( Mathf.Atan2( panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x ), -1.0f * amount * KnockbackDistance, false ) );
						StartCoroutine( IndicateSlap() );
						
						if ( !Piranha.Armed )
						{
							sushiManager.RemoveSushi( 1 );
						}
						else{}
						
						// Flashes only if the hit leaves it alive: 3 health minus 1 leaves 2.
						if ( health - amount > float.Epsilon )
						{
							StartCoroutine( Flash() );
						}
						else{}
					}
					else{}
				}
				else{}
			
				if ( source.GetComponent<Krunchy>() != null )
				{
					// Krunchy sources add a fixed push of twice KnockbackDistance, whatever the
					// amount.
					transform.Translate( Math.Mattf.DirectionVector( Mathf.Atan2( panpan.transform.position.y - transform.position.y, panpan.transform.position.x - transform.position.x ), -2.0f * KnockbackDistance, false ) );
				}
				else{}
			
				// Health drops for any source while not invulnerable, even a tentacle slap that
				// found no sushi; a frozen kill also reaches here, where the dead flag stops a
				// second DestroySelf.
				health	-=	amount;
			}
			else{}
		}
		
		public void Unpause()
		{
			// Cancels every pending Unpause so an older timer cannot end a later pause early.
			while ( IsInvoking( "Unpause" ) )
			{
				CancelInvoke( "Unpause" );
			}
			
			paused	=	false;
		}

		public override void OnObjectInstantiation()
		{
			// Runs Start now so the initial stats exist before the first OnObjectReuse; dead stays
			// true until StateInitializations clears it, so DestroySelf on an unspawned enemy does
			// little.
			Start();

			dead	=	true;
		}

		public override void OnObjectReuse()
		{
			base.OnObjectReuse();

			// Without Panpan there is nothing to walk toward, so the enemy is destroyed instead of
			// reset.
			if ( panpan == null )
			{
				Destroy();
			}
			else
			{
				AnimatorInitializations();
				ComponentInitializations();
				StateInitializations();
			}
		}
		
		#region Coroutines.

		protected virtual IEnumerator DeathAnimation()
		{
			// Collider, powerup and Spine go off, and the enemy stays invulnerable and paused for
			// the whole animation.
			collider.enabled					=	false;
			powerupInteraction.enabled			=	false;
			spineAnimator.enabled				=	false;
			
			invulnerable						=	true;
			paused								=	true;

			if ( deathAnimator != null && deathAnimationClips.Length > 0 )
			{
				// Random.Range with ints excludes its maximum: with 3 clips it picks 1 to 3, and
				// clip randomDeath - 1 sets the wait.
				int randomDeath						=	UnityEngine.Random.Range( 1, deathAnimationClips.Length + 1 );

				deathAnimator.SetInteger( "Death", randomDeath );

				deathAnimator.enabled	=	true;

				yield return new WaitForSeconds( deathAnimationClips[ randomDeath - 1 ].length );

				deathAnimator.SetInteger( "Death", 0 );

				deathAnimator.enabled	=	false;
			}

			invulnerable						=	false;
			paused								=	false;
			
			// Without a death animator or clips, the coroutine goes straight to the wave check and
			// Destroy.
			spawner.CheckForEndOfWave();

			Destroy();
		}

		protected virtual IEnumerator IndicateSlap()
		{
			// Scores SlappedEnemy on every call, whether or not an indicator exists.
			breakdownData.AddScore( ActionTypes.SlappedEnemy );
			
			if ( slapIndicator != null )
			{
				slapIndicator.SetActive( true );

				yield return new WaitForSeconds( slapIndicatorAnimation.length );
				
				slapIndicator.SetActive( false );
			}
			else
			{
				yield break;
			}
		}

		public virtual IEnumerator Flash( int flashFrames = DEFAULT_FLASH_FRAMES, float flashFrameLength = DEFAULT_FLASH_FRAME_LENGTH )
		{
			// Speed is zeroed and the collider is off while it flashes: 5 frames of 0.05 s off and
			// 0.05 s on last 0.5 s.
			collider.enabled					=	false;
			float oldSpeed						=	speed;
			speed								=	0.0f;
			
			for ( int i = 0; i < flashFrames; ++i )
			{
				renderer.enabled				=	false;
				yield return new WaitForSeconds( flashFrameLength );
				
				renderer.enabled				=	true;
				yield return new WaitForSeconds( flashFrameLength );
			}
			
			collider.enabled					=	true;
			
			// A zero saved speed, as when a second Flash starts during the first, falls back to
			// initialSpeed.
			if ( Mathf.Abs(oldSpeed) > float.Epsilon )
			{
				speed = oldSpeed;
			}
			else
			{
				speed = initialSpeed;
			}
		}

		#endregion

		#endregion
	}
}
