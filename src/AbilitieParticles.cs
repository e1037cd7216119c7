/*
 * Shows the one particle object that matches an ability's current rank, checked every frame
 * against the shared rank data.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;

public class AbilitieParticles : MonoBehaviour {


	[SerializeField]
	private AbilityType PowerupType;
	public GameObject[] Particles; 

	void start(){

		if (PowerupData.instance.GetRank (PowerupType) > 0) {
			Particles[PowerupData.instance.GetRank (PowerupType)].SetActive(true);
		}
		else{

			foreach(GameObject f in Particles){
				f.gameObject.SetActive(false);
			}

		}

		for (int i = 0; i < PowerupData.instance.GetRank (PowerupType); i++){

			Particles[i].gameObject.SetActive(false);

		}
	}


	/// <summary>
	/// For rank 2, Particles[2] is switched on and Particles[0] and Particles[1] are switched off.
	/// Rank 0 switches all of them off. Particles needs an entry at every index up to the highest
	/// rank.
	/// </summary>
	void Update () {

		if (PowerupData.instance.GetRank (PowerupType) > 0) {

			Particles[PowerupData.instance.GetRank (PowerupType)].SetActive(true);

		}
		else{
				
			foreach(GameObject f in Particles){
				f.gameObject.SetActive(false);
			}

		}

		for (int i = 0; i < PowerupData.instance.GetRank (PowerupType); i++){ 

			Particles[i].gameObject.SetActive(false);

		}


	}
}
