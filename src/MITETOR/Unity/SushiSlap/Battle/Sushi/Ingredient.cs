/*
 * A touchable sushi ingredient whose visuals follow SushiManager every frame. Clear takes
 * priority, then Wrong, then whether its type is behind the current one (Gone), equal to it
 * (Ready) or ahead of it (Idle). A touch while Idle or Ready reports the type to SushiManager, and
 * when the type matches it also plays the tentacle animation.
 */
using System.Collections;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using UnityEngine;

namespace MITETOR.Unity.SushiSlap.Battle.Sushi
{
	public class Ingredient : TouchInteractable
	{
		public enum Types { Nori, Rice, Protein, Max }
		public enum States { Idle, Ready, Gone, Wrong, Max, Clear }

		[SerializeField]
		private Types type;
		[SerializeField]
		private GameObject idleState;
		[SerializeField]
		private GameObject readyState;
		[SerializeField]
		private GameObject wrongState;
		[SerializeField]
		private GameObject bubbles;
		[SerializeField]
		private SushiTentacleHolder tentacleHolder;

		/// <summary>
		/// Starts at the default Idle, so the first Update that wants Idle changes nothing and the
		/// scene's initial object states stay as they are.
		/// </summary>
		States state;

		static bool Clear { get { return SushiManager.instance.clear; } }

		#region Public properties
		static bool Wrong { get { return SushiManager.instance.wrong; } }

		public bool gone
		{
			// Relies on the enum order Nori, Rice, Protein; with Protein current, Nori and Rice
			// are gone.
			get { return SushiManager.instance.current > type; }
		}

		public bool ready 
		{
			get { return type == SushiManager.instance.current; }
		}

		#endregion
		
		void Update ()
		{
			if (Clear)
			{
				SetState(States.Clear);
			}
			else if (Wrong)
			{
				SetState(States.Wrong);
			}
			else if (gone)
			{
				SetState(States.Gone);
			}
			else 
			{
				// An ingredient without an idle object always shows Ready until it is gone.
				if (idleState == null || ready)
				{
					SetState(States.Ready);
				}
				else
				{
					SetState(States.Idle);
				}
			}
		}

		void SetState (States newstate)
		{
			// Acts only on a transition, so bubbles restart once per entry into Gone rather than
			// every frame.
			if (newstate != state)
			{
				state = newstate;
				if (idleState != null) idleState.SetActive(false);
				readyState.SetActive(false);
				wrongState.SetActive(false);

				// Clear has no case, so it just hides the idle, ready and wrong objects.
				switch (newstate)
				{
					case States.Idle:
						idleState.SetActive(true);
						break;
					case States.Ready:
						readyState.SetActive(true);
						break;
					case States.Gone:
						StartCoroutine(MakeBubbles(1));
						break;
					case States.Wrong:
						wrongState.SetActive(true);
						break;
				}
			}
		}

		IEnumerator MakeBubbles (int frameWait)
		{
			bubbles.SetActive(false);
			// Waits about frameWait frames, estimated from the last frame's delta, so the bubble
			// effect restarts when it is reactivated.
			yield return new WaitForSeconds(Time.deltaTime * frameWait);
			bubbles.SetActive(true);
		}

		public override void RegisterTouch(int fingerId)
		{
			base.RegisterTouch(fingerId);

			// Idle and Ready sort below Gone, so touches in Gone, Wrong or Clear are ignored.
			if (state < States.Gone)
			{
				if (type == SushiManager.instance.current)
				{
					StartCoroutine(tentacleHolder.PlayAnimation());
				}

				SushiManager.instance.IngredientUsed(this.type);
			}
		}
	}
}
