/*
 * Resets every ability rank and both equipped slots, refunds one golden sushi per rank held, and
 * saves the game. It then plays an effect and offers a rewarded ad, hiding the touch object
 * meanwhile and briefly switching the collider off.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.TouchInteraction;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using System;
using System.Collections;
using UnityEngine.Advertisements;

public class PowerReset : TouchInteractable {

	[SerializeField] protected AudioSource audio;
	private BoxCollider2D boxCol;
	public GameObject effect;
	public GameObject touch;

	void start() {

		boxCol = GetComponent<BoxCollider2D>();
		boxCol.enabled = true;

	}

	void AdHandling(){

		if(Advertisement.IsReady()){
		Advertisement.Show("rewardedVideo");
		}

	}


	public override void RegisterTouch(int fingerId){
		
		if (audio != null) {
			audio.Play();
		}

		int refund = 0;
		// Ranks are summed before they are cleared: ranks 2, 0, 3, 0, 1 refund 6.
		for (int i = 0; i < (int) AbilityType.Max; i++){
			
			AbilityType abilityType = (AbilityType) i;

		refund += PowerupData.instance.GetRank(abilityType);
		GameData.current.ChangePowerupRank(abilityType, 0);
		}

		PowerupData.instance.ClearRanks();
		GameData.current.goldenSushiCount = GameData.current.goldenSushiCount + refund;
		GameData.current.leftPowerup = AbilityType.None;
		GameData.current.rightPowerup = AbilityType.None;
	
			try {
				// A save failure is logged and rethrown, which skips the effect and the ad.
				GamePersistenceUtil.SaveGame();
			}
			catch (Exception e) {
				Devlog.Append ("Error encountered when reseting ability ranks...");
				Devlog.Append (e.Message);
				throw e;
			}
	
	touch.SetActive(false);
	effect.SetActive(true);
	base.RegisterTouch(fingerId);
	StartCoroutine(Wait());
	
	}


	IEnumerator Wait() {
		boxCol = GetComponent<BoxCollider2D>();
		// The collider stays off through the effect and for one second after the ad call, and
		// then the touch object is shown again.
		boxCol.enabled = false;
	yield return new WaitForSeconds(2);
		
	effect.SetActive(false);
	AdHandling();

	yield return new WaitForSeconds(1);
		boxCol.enabled = true;

	touch.SetActive(true);
 }

}	
