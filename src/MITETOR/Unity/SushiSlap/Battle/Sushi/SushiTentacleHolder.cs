/*
 * Plays a tentacle effect by cycling through this object's children, which Start queues in
 * hierarchy order. Each PlayAnimation takes the head and restarts it if it is active. It then
 * shows the tentacle for the sample clip's length, hides it and requeues it. A tentacle in use is
 * out of the queue, so a call does nothing when all are busy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MITETOR.Unity.SushiSlap.Battle.Sushi
{
	public class SushiTentacleHolder : MonoBehaviour {
		[SerializeField]
		private AnimationClip sampleSushiTentacleAnimation;
		private Queue<GameObject> tentacles = new Queue<GameObject>();

		// Use this for initialization
		private void Start () {
			for(int i = 0; i < transform.childCount; i++){
				tentacles.Enqueue(transform.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Plays the animation.
		/// </summary>
		/// <returns>The animation.</returns>
		public IEnumerator PlayAnimation(){
			if(tentacles.Count > 0){
				GameObject tentacle = tentacles.Dequeue();
				if(tentacle.activeSelf){
					tentacle.SetActive(false);
					// Hiding the tentacle for about two frames lets it restart from the beginning
					// when it is reactivated.
					yield return new WaitForSeconds(Time.deltaTime*2.0f);
				}
				tentacle.SetActive(true);
				yield return new WaitForSeconds(sampleSushiTentacleAnimation.length);
				tentacles.Enqueue(tentacle);
				tentacle.SetActive(false);
			}
		}
	}
}
