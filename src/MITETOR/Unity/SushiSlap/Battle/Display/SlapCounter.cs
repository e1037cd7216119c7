#pragma warning disable 0108

using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Breakdown;

namespace MITETOR.Unity.SushiSlap.Battle.Display
{
	public class SlapCounter : MonoBehaviour
	{
		#region Class members.

		// Exposed fields.
		[SerializeField]
		private UnityEngine.UI.Text		effect;

		[SerializeField]
		private AnimationClip			animation;

		[SerializeField]
		private float					duration	=	1.5f;

		[SerializeField]
		private int						minimum		=	4;

		// Non-serialized fields.
		private static GameObject _instance;

		private IEnumerator coroutine;
		private int counter;

		#region Class properties.

		/// <summary>
		/// Looks the component up on the stored GameObject at each read; null until Awake registers
		/// one.
		/// </summary>
		public static SlapCounter instance	{ get { return _instance == null ? null : _instance.GetComponent<SlapCounter>(); } }

		#endregion

		#region Class methods.

		#endregion

		#region Static fields.

		#endregion

		#endregion

		#region Instance members.
		void Awake()
		{
			if ( _instance == null )
			{
				_instance = gameObject;
			}
			
			else if ( instance != this )
			{
				Destroy( gameObject );
			}
			else{}
		}

		void OnDestroy()
		{
			if ( _instance == gameObject ) _instance = null;
		}

		private void Start()
		{
			counter = 0;

			effect.text = string.Empty;

			effect.gameObject.SetActive( false );
		}

		public void Increment()
		{
			// Cancelling the pending Reset keeps the streak open, so calls under duration apart
			// chain: five calls 1 s apart show x5 1.5 s after the last.
			while ( IsInvoking( "Reset" ) )
			{
				CancelInvoke( "Reset" );
			}

			this.counter++;

			Invoke( "Reset", duration );
		}

		public void Reset()
		{
			while ( IsInvoking( "Reset" ) )
			{
				CancelInvoke( "Reset" );
			}

			if ( this.counter >= minimum )
			{
				// Stopping the old label coroutine lets a new combo replace it without the old one
				// hiding it early.
				if ( coroutine != null )
				{
					StopCoroutine( coroutine );
				}
				else{}

				coroutine = SetText( this.counter );

				StartCoroutine( coroutine );
			}
			else{}

			this.counter = 0;
		}

		private IEnumerator SetText( int count )
		{
			BreakdownData.instance.SlappingCombo( count );

			effect.gameObject.SetActive( false );

			effect.text = "x" + count;

			yield return new WaitForSeconds( Time.deltaTime );

			effect.gameObject.SetActive( true );

			yield return new WaitForSeconds( animation.length );

			effect.gameObject.SetActive( false );

			effect.text = string.Empty;
		}
		#endregion
	}
}
