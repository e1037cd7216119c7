/*
 * Runs the full-screen wipe between scenes as a phase machine advanced once per frame. Begin stops
 * any camera shake, picks a random material for the camera's SimpleBlit and enters phase 1, where
 * the cutoff climbs to half. Phase 2 finishes the cutoff and the fade, and phase 3 writes the end
 * values once and drops back to idle phase 0. The reverse flag swaps the ends of every
 * interpolation, so one run either covers the screen and fades the music out or uncovers it and
 * fades the music in.
 */
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.SceneTransition
{
	public class ScreenTransitionManager : MonoBehaviour
	{
		private static ScreenTransitionManager _instance;
		
		/// <summary>
		/// Gets the instance of the <see cref="ScreenTransitionManager"/> class.
		/// </summary>
		/// <value>The instance.</value>
		public static ScreenTransitionManager instance
		{
			get{
				if(_instance == null)
				{
					//No static instance exists, so let's find the only instance of any game object with this component.
					_instance = FindObjectOfType<ScreenTransitionManager>();
				}
				
				return _instance;
			}
		}

		public Material[] materials = new Material[6];

		public float transitionDelay = 1f;
		public float phase1Duration = 0.275f;
		public float phase2Duration = 0.275f;
		public int transitionFrameAllowance = 4;
		public float startingFadeValue = 0.75f;
		public float musicVolume = 0.1f;

		public bool reverse;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			if(_instance == null)
			{
				//Since there is no current static member, we will set this as the static member reference holder.
				_instance = this;
				
				//Never destroy on load since singletons should never be destroyed.
				DontDestroyOnLoad(gameObject);
			}
			else
			{
				//Since there already is a current static member, we should destroy this game object.
				Destroy(gameObject);
			}

			ResetPhase();
		}

		/// <summary>
		/// Puts the materials back to zero cutoff and the starting fade, because material changes
		/// made at runtime stay on the assets in the editor.
		/// </summary>
		void OnApplicationQuit()
		{
			ResetPhase();

			reverse = false;
			cutoffIndex = 0;
			fadeIndex = 0;
			
			foreach(Material material in materials)
			{
				material.SetFloat("_Cutoff", 0f);
				material.SetFloat("_Fade", startingFadeValue);
			}
		}

		public float totalTransitionDuration
		{
			// This uses the current frame's deltaTime, so it shifts with frame rate: 0.275 + 0.275
			// + 4 × 1/60 is about 0.62 s at 60 fps.
			get{return phase1Duration + phase2Duration + Time.deltaTime * transitionFrameAllowance;}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			IndexHandling();
		}

		private int phase;
		private int prephase;

		private float cutoffIndex;
		private float fadeIndex;
		private float musicIndex;

		/// <summary>
		/// Handles the indices that will control the cutoff and fade values.
		/// </summary>
		private void IndexHandling()
		{
			switch(phase)
			{
				case 0:
				{
					cutoffIndex = 0;
					fadeIndex = 0;
					musicIndex = 0;
					
					break;
				}
				case 1:
				{
					musicIndex += Time.deltaTime / totalTransitionDuration;

					// Phase 1 covers half the cutoff over phase1Duration, so at 0.275 s the rate
					// is about 1.82 per second. Any overshoot is clamped to 0.5 before phase 2
					// starts.
					cutoffIndex += Time.deltaTime / (2f * phase1Duration);
					
					if(cutoffIndex >= 0.5f)
					{
						cutoffIndex = 0.5f;
						Phase2();
					}
					
					break;
				}
				case 2:
				{
					musicIndex += Time.deltaTime / totalTransitionDuration;

					cutoffIndex += Time.deltaTime / (2f * phase2Duration);
					// The fade runs its whole 0-to-1 range only in phase 2, in the same time the
					// cutoff takes to go from 0.5 to 1, so both finish together.
					fadeIndex += Time.deltaTime / phase2Duration;
					
					if(cutoffIndex >= 1f && fadeIndex >= 1f)
					{
						phase = 3;
					}
					
					break;
				}
			}

			//Only manage values when in a loading phase
			if((phase > 0 && phase < 3) || phase != prephase)
			{
				foreach(Material material in materials)
				{
					material.SetFloat("_Cutoff", Mathf.Lerp(reverse? 1f:0f, reverse? 0f:1f, cutoffIndex));
					// Mathf.Lerp clamps its parameter, so an index past 1 gives the end value. For
					// example, a reverse fade at fadeIndex 0.5 with the default 0.75 is 0.875.
					material.SetFloat("_Fade", Mathf.Lerp(reverse? 1f:startingFadeValue, reverse? startingFadeValue:1f, fadeIndex));
				
					if(GameObject.FindWithTag("Music") != null)
					{
						AudioSource audio = GameObject.FindWithTag("Music").GetComponent<AudioSource>();
						
						audio.volume = Mathf.Lerp(reverse? 0f:musicVolume, reverse? musicVolume:0f, musicIndex);
					}
				}
			}
			
			if(phase == 3 && phase != prephase)
			{
				// The prephase assignment below then sets prephase to 0, so idle frames write
				// nothing until the next Cancel.
				ResetPhase();
			}

			prephase = phase;
		}

		/// <summary>
		/// Resets the state machine to its beginning state
		/// </summary>
		private void ResetPhase()
		{
			phase = 0;
			prephase = -1;
		}

		/// <summary>
		/// Sets our state to Phase 1, which performs the cutoff going up to 50%.
		/// </summary>
		private void Phase1()
		{
			//Let's try to stop a potential camera shake from blisting the crap out of this code.
			if(Camera.main.gameObject.GetComponent<CameraEffects.CameraShake>() != null)
			{
				Camera.main.gameObject.GetComponent<CameraEffects.CameraShake>().StopShake();
			}

			if(Camera.main.gameObject.GetComponent<SimpleBlit>() != null)
			{
				// Random.Range with integer bounds excludes the upper bound, so any index from 0
				// to materials.Length - 1 can be chosen.
				Camera.main.gameObject.GetComponent<SimpleBlit>().TransitionMaterial = materials[Random.Range(0, materials.Length)];
			}
			
			phase = 1;
		}
		
		/// <summary>
		/// Sets our state to Phase 2, which performs the cutoff going up to 100% (full cutoff)
		/// </summary>
		private void Phase2()
		{
			phase = 2;
		}

		/// <summary>
		/// Begins the transition.
		/// </summary>
		public void Begin()
		{
			Phase1();
		}
		
		/// <summary>
		/// Cancels the transition.
		/// </summary>
		public void Cancel()
		{
			while(IsInvoking("Phase1"))
			{
				CancelInvoke ("Phase1");
			}

			// Without a following Begin the machine stays idle. The reset prephase makes the next
			// frame write the start values for the current reverse setting.
			ResetPhase();
		}
	}
}
