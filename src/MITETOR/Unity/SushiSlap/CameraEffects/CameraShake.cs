/*
 * Adds a chromatic aberration effect to the shake inherited from ObjectShake. Start copies the
 * inspector value into both the current and the default aberration. StartChromaticShake applies
 * the current value to the image effect before starting the shake. StopShake sets the effect back
 * to 0 and the current value back to the default.
 */
using MITETOR.Unity.Components;

using UnityEngine;

using UnityStandardAssets.ImageEffects;

namespace MITETOR.Unity.SushiSlap.CameraEffects
{
	[RequireComponent(typeof(VignetteAndChromaticAberration))]
	public class CameraShake : ObjectShake
	{
		/// 
		/// Serializfields
		/// 

		public float ChromaticAberration = -10.0f;

		/// 
		/// Get only fields
		/// 

		public float chromaticAberration
		{
			get;
			protected set;
		}

		public float defaultChromaticAberration
		{
			get;
			protected set;
		}

		/// 
		/// Cached components
		/// 

		private VignetteAndChromaticAberration _chromator;

		private VignetteAndChromaticAberration chromator
		{
			get
			{
				if(_chromator == null)
				{
					_chromator = GetComponent<VignetteAndChromaticAberration>();
				}
				return _chromator;
			}
		}

		/// 
		/// Private methods
		/// 
		
		protected virtual void Start()
		{
			base.Start();
			chromaticAberration = ChromaticAberration;
			defaultChromaticAberration = ChromaticAberration;
		}
		
		/// 
		/// Public methods
		/// 
		
		public void StartChromaticShake(float duration = float.PositiveInfinity, float degree = 0.0f, float frequency = 0.0f,
											float chromaticAberration = 0.0f)
		{
			// Any nonzero argument replaces the current value, and that value stays for later
			// calls until StopShake. Passing 0 reuses the current value, e.g. -10 from the
			// inspector default.
			if(Mathf.Abs(chromaticAberration) > float.Epsilon)
			{
				this.chromaticAberration = chromaticAberration;
			}
			chromator.chromaticAberration = this.chromaticAberration;
			StartShake(duration, degree, frequency);
		}

		public override void StopShake()
		{
			chromaticAberration = defaultChromaticAberration;
			chromator.chromaticAberration = 0.0f;
			base.StopShake();
		}
	}
}
