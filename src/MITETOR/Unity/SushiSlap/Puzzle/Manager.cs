/*
 * On start, runs LoadEnemies and then PlaceEnemies. Both have empty bodies, so Start has no
 * effect. PlaceEnemies is public and can also be called directly.
 */
using UnityEngine;
using MITETOR.Unity.SushiSlap.Battle.Defenses;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap.Puzzle{
	public class Manager : MonoBehaviour {

		[SerializeField] private int index;

		void Start(){
			LoadEnemies();
			PlaceEnemies();
		}

		void LoadEnemies() {}

		public void PlaceEnemies(){
			
		}
	}

}
