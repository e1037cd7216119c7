/*
 * Drives the breakdown scene's chest. On Start it checks whether the player arrived from a battle
 * with a new wave; if so it tallies enemy counts, credits money, raises the golden sushi count and
 * saves. It then shows the wave's high score and the total score, and sets the animator flags that
 * choose the chest's animation path. Only after the falling clip's length does a touch, or the
 * Space key, set the Opened flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using MITETOR.Unity.SushiSlap.TouchInteraction;

namespace MITETOR.Unity.SushiSlap.Breakdown {
	/// <summary>
	/// Interactable chest which handles most of the logic for the breakdown scene
	/// </summary>
	[RequireComponent (typeof (Animator))]
	public class Chest : TouchInteractable {

		/// 
		/// Inspector set variables
		/// 

		[SerializeField] Text goldEarnedThisWave;
		[SerializeField] Text totalGold;
		[SerializeField] AnimationClip fallingAnimation;

		/// 
		/// Private variables
		/// 

		private int money;
		private Dictionary<EnemyType, int> enemies = new Dictionary<EnemyType, int>();
		private bool canBeOpened;
		bool fromBattle;

		///
		/// Cached component
		///

		private Animator _animator;
		private Animator animator {
			get {
				if(_animator == null) {
					_animator = GetComponent<Animator>();
				}
				return _animator;
			}
		}

		/// 
		/// Private methods
		/// 

		protected override void Start () {
			base.Start();

			// May be null; both the campaign branch and the wave index lookup below check for
			// that.
			BreakdownData data = BreakdownData.instance;

			fromBattle = SceneTransitionManager.instance.previousState == SceneTransitionManager.States.Battle;
			var isCampaign = fromBattle && data != null && data.newWave;

			if(isCampaign && data != null) {
				// Setup dictionary of enemies
				for(int i = 0; i < (int)EnemyType.Max; i++) {
					// Every EnemyType below Max gets an entry, which defaults to 0 when the
					// breakdown data has no count for it.
					EnemyType enemyType = (EnemyType)i;
					if(!enemies.ContainsKey(enemyType)) {
						enemies.Add(enemyType, 0);
						if(data.enemies.ContainsKey(enemyType)) {
							enemies[enemyType] = data.enemies[enemyType];
						}
					}
				}

				PlayerStats.instance.money += money;
				GamePersistenceUtil.currentGameData.goldenSushiCount++;

				try {
					GamePersistenceUtil.SaveGame();
				} catch(Exception e) {
					Devlog.Append("Error encountered when grabbing breakdown data...");
					Devlog.Append(e.Message);
					throw e;
				}
			}

			// Without breakdown data the last campaign wave record is shown. With no records this
			// index is -1, and GetWaveHighScore(-1) then yields 0 unless some record has that
			// index.
			int lastWaveIndex = -1;
			if(data != null) {
				lastWaveIndex = data.wave;
				data.CommitScore();
			} else {
				lastWaveIndex = GameData.current.campaignWaveScores.Count - 1;
			}

			// set text values
			if(goldEarnedThisWave != null) {
				goldEarnedThisWave.text = "x " + GameData.current.GetWaveHighScore(lastWaveIndex);
			}

			if(totalGold != null) {
				totalGold.text = "x " + PlayerStats.instance.score.ToString();
			}

			animator.SetBool("Tutorial", !GameData.current.isShopTutorialCompleted);
			animator.SetBool("From Battle", isCampaign);
			animator.SetBool("Start Is Finished", true);
			animator.SetBool("Upgrades Have Been Visited", GamePersistenceUtil.currentGameData.isShopTutorialCompleted);

			// Lets the chest open after the falling animation is done
			this.Invoke("ChestCanBeOpened", fallingAnimation.length);
		}

		void Update() {
			if(Input.GetKeyDown(KeyCode.Space)) {
				// Space stands in for a touch with finger id 0, so the chest can be opened without
				// a touch screen.
				RegisterTouch(0); 
			}
		}

		/// <summary>
		/// Called by name through Invoke in Start, so renaming it breaks the delay without a
		/// compile error.
		/// </summary>
		void ChestCanBeOpened() {
			canBeOpened = true;
		}

		/// 
		/// Public methods
		/// 

		public override void RegisterTouch(int fingerId) {
			// Touches before the falling animation ends are ignored, not queued.
			if(canBeOpened) {
				animator.SetBool("Opened", true);
			}
		}
	}
}
