/*
 * On touch, plays the optional sound and waits two seconds. Then, if an ad is ready, it shows the
 * rewarded video, flags redemption on Manager and has Panpan save with regeneration.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using System.Collections;

namespace MITETOR.Unity.SushiSlap.Battle
{
	public class RedemptionButton : TouchInteractable
	{
		[SerializeField]
		protected AudioSource audio;

		public override void RegisterTouch(int fingerId)
		{
			base.RegisterTouch(fingerId);
			if(audio!= null){
				audio.Play();
			}

			StartCoroutine(Wait());

		}
		IEnumerator Wait(){
			yield return new WaitForSeconds(2);
			// If no ad is ready after the wait, the touch has no further effect.
			if (Advertisement.IsReady())
			{
				Advertisement.Show("rewardedVideo");

				Manager.IsRedepmtion = true;
				Panpan.instance.CleanUpAndLeave("MainStageTest", true);

			}
			
		}
		
	}
}
