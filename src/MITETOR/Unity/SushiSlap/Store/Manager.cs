/*
 * Runs a store screen that switches between a powerup selection view and an upgrade view, each
 * driven by its own Animator. Transitions are coroutines that step through the transitional States
 * and wait for the matching clip lengths. EnterSelection and EnterUpgrade request a transition,
 * and a request is dropped unless the state is stable, differs from the target, and no upgrade is
 * running. While in Selection, a looping coroutine draws icon animators (or a null pause) from a
 * Sack and plays them with idle gaps. UpgradeSelection ranks up the chosen powerup, lights its
 * next rank sign and swaps the menu sprite midway through the menu animation.
 */
using System.Collections;
using System.Collections.Generic;
using MITETOR.RandomCollections;
using UnityEngine;
using UnityEngine.UI;

using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;

namespace MITETOR.Unity.SushiSlap.Store
{
	public class Manager : MonoBehaviour
	{
		// Powerup selection animation timings are randomized...
		private Sack<Animator> selectionAnimators = new Sack<Animator> ();

		// ...but are reset after returning to the upgradingand then
		// going back here.
		private IEnumerator selectionAnimationHandler;

		// Powerup selection icons whose animators drive the selection animations.
		private PowerupSelection[] selectionPowerups;

		/// <summary>
		/// Cached SpriteRenderer of the upgrade menu, looked up on first use by the menuSprite
		/// property.
		/// </summary>
		private SpriteRenderer _menuSprite;

		// Different main states for the store.
		public enum States
		{
			/// <summary>
			/// Begin is the enum's first value and so the initial state; it counts as stable, so
			/// the first EnterSelection from OnEnable passes the guard.
			/// </summary>
			Begin,
			EnteringSelection,
			Selection,
			LeavingSelection,
			EnteringUpgrade,
			Upgrade,
			LeavingUpgrade
		}

		[SerializeField] private UnityEngine.Animator selection;
		[SerializeField] private UnityEngine.Animator upgrade;
		[SerializeField] private UpgradeParameters upgradeParameters;
		[SerializeField] private AnimationDurations animations;
		[SerializeField] private UISetup UI;

		[System.Serializable]
		public class UpgradeParameters
		{
			[SerializeField] private GameObject Menu;
			/// <summary>
			/// One Animator per rank sign, in order; a powerup at rank n has signs 0 to n-1 lit.
			/// </summary>
			[SerializeField] private Animator[] Ranks = new Animator[5];
			[SerializeField] private string MenuSpritesPath;
			[SerializeField] private Transform Plate;


			public Animator[] ranks { get { return Ranks; } }
			public GameObject menu { get { return Menu; } }
			public string menuSpritesPath { get { return MenuSpritesPath; } }
			public Transform plate { get { return Plate; } }
		}

		[System.Serializable]
		public class AnimationDurations
		{
			[SerializeField] private AnimationClip SelectionEntering;
			[SerializeField] private AnimationClip SelectionLeaving;
			[SerializeField] private AnimationClip UpgradeEntering;
			[SerializeField] private AnimationClip UpgradeLeaving;
			[SerializeField] private AnimationClip MenuUpgrading;
			/// <summary>
			/// x is the shortest and y the longest idle wait, in seconds, between selection icon
			/// animations.
			/// </summary>
			[SerializeField] private Vector2 SelectionIdleWaitRange;

			/// <summary>
			/// Durations come from the clips themselves, so retiming a clip also retimes the state
			/// machine waits.
			/// </summary>
			public float selectionEntering { get { return SelectionEntering.length; } }
			public float selectionLeaving { get { return SelectionLeaving.length; } }
			public float upgradeEntering { get { return UpgradeEntering.length; } }
			public float upgradeLeaving { get { return UpgradeLeaving.length; } }
			public float menuUpgrading { get { return MenuUpgrading.length; } }
			public Vector2 selectionIdleWaitRange { get { return SelectionIdleWaitRange; } }
		}

		[System.Serializable]
		public class UISetup
		{
			[SerializeField] private Text Cost;
			[SerializeField] private Text TotalMoney;
			[SerializeField] private Text GoldenSushi;

			public Text cost			{ get { return Cost; } }
			public Text totalMoney 		{ get { return TotalMoney; } }
			public Text goldenSushi		{ get { return GoldenSushi; }}
		}

		// Shortcut properties for UpgradeParameters
		private Animator[] ranks						{ get { return upgradeParameters.ranks; } }
		private GameObject menu							{ get { return upgradeParameters.menu; } }
		private string menuSpritesPath					{ get { return upgradeParameters.menuSpritesPath; } }
		private Transform plate							{ get { return upgradeParameters.plate; } }

		public States state { get; private set; }
		public AbilityType currentPowerupSelection { get; private set; }
		public bool upgrading { get; private set; }
		public bool stateIsStable 						{ get { return state == States.Begin || state == States.Selection || state == States.Upgrade; } }
		private Sprite menuSprite						{ get { if(_menuSprite == null) _menuSprite = menu.GetComponent<SpriteRenderer>();	return _menuSprite.sprite; } set { if(_menuSprite == null) _menuSprite = menu.GetComponent<SpriteRenderer>();  _menuSprite.sprite = value; } }
	
		void OnEnable()
		{
			// If the store is already in Selection, the guard in SetStateDestination ignores this.
			EnterSelection();
		}	
		

		IEnumerator SetStateDestination(States destination)
		{
			// Requests made mid-transition or during an upgrade are dropped, not queued.
			if(state != destination && stateIsStable && !upgrading)
			{
				switch(destination)
				{
					
					// We're Returning to the selector. Turn OFF upgrades.
					case States.Selection:
						// This branch always runs the upgrade-leaving steps, even on the first
						// entry from Begin.
						yield return new WaitForEndOfFrame();
						state = States.LeavingUpgrade;
						upgrade.SetBool("Active", false);
						// Props and signs are hidden only after the leaving clip has had its full
						// length to play.
						yield return new WaitForSeconds(animations.upgradeLeaving);

						// Turn off the current powerup prop
						plate.GetChild((int)currentPowerupSelection).gameObject.SetActive(false);

						// Switch off the upgrade signs
						foreach(Animator rankAnimator in ranks)
							rankAnimator.SetBool("Active", false);
					
						currentPowerupSelection = AbilityType.None;

						// Turn on the selector screen.
						state = States.EnteringSelection;
						upgrade.gameObject.SetActive(false);
						selection.gameObject.SetActive(true);

						// FindObjectsOfType returns only active objects and is called once, so the
						// icons must be active the first time selection is entered.
						if(selectionPowerups == null)
							selectionPowerups = FindObjectsOfType<PowerupSelection>();

						yield return new WaitForEndOfFrame();
						// Tutorial stays true until the first upgrade entry marks the shop
						// tutorial completed.
						selection.SetBool("Tutorial", !GameData.current.isShopTutorialCompleted);
						selection.SetBool("Active", true);
						yield return new WaitForSeconds(animations.selectionEntering);

						state = States.Selection;
						// The handle is kept so the Upgrade branch can stop this loop.
						selectionAnimationHandler = HandleSelectionPowerupAnimations();
						StartCoroutine(selectionAnimationHandler);

					break;


					// We're Returning to the upgrade menu. Turn OFF the selector.
					case States.Upgrade:
						// Stopping the loop skips its own Clear at the end, so the Sack is emptied
						// here; otherwise the next selection entry would add entries on top of the
						// old ones.
						if(selectionAnimationHandler != null) StopCoroutine(selectionAnimationHandler);
						selectionAnimators.Clear();

						yield return new WaitForEndOfFrame();
						state = States.LeavingSelection;
						selection.SetBool("Active", false);
						yield return new WaitForSeconds(animations.selectionLeaving);

						// Set the new state.
						state = States.EnteringUpgrade;
						selection.gameObject.SetActive(false);
						upgrade.gameObject.SetActive(true);

						// Set the current powerup sprite used.
						plate.GetChild((int)currentPowerupSelection).gameObject.SetActive(true);

						// Show the rank for the given powerup. 
						int rank = PowerupData.instance.GetRank(currentPowerupSelection);

						// Lights the first rank signs; for rank 2, ranks[0] and ranks[1] become
						// active.
						for (int i = 0; i < PowerupData.instance.GetRank(currentPowerupSelection); i++)
						{
							ranks[i].SetBool("Active", true);
						}

						// Set the appropriate sign.
						menuSprite = Resources.Load<Sprite>(menuSpritesPath + "/" + currentPowerupSelection.ToString() + "/" + currentPowerupSelection.ToString() + "Rank" + rank);

						yield return new WaitForEndOfFrame();
						upgrade.SetBool("Tutorial", !GameData.current.isShopTutorialCompleted);
						upgrade.SetBool("Active", true);
						yield return new WaitForSeconds(animations.upgradeEntering);
						state = States.Upgrade;

						// If saving fails, the error is logged and rethrown, which ends this
						// coroutine before Tutorial is switched off below.
						if(!GameData.current.isShopTutorialCompleted)
						{
							GameData.current.isShopTutorialCompleted = true;												
							try
							{
                                GamePersistenceUtil.SaveGame();
							}
							catch(System.Exception e)
							{
								Devlog.Append("Error encountered when completing the shop tutorial...");
								Devlog.Append(e.Message);
								throw e;
							}
						}

						yield return new WaitForEndOfFrame();
						upgrade.SetBool("Tutorial", false);
					break;
				}
			}
		}

		public void EnterSelection()
		{
			StartCoroutine(SetStateDestination(States.Selection));
		}

		public void EnterUpgrade(AbilityType powerupType)
		{
			// Set before the guard runs, so the selection (and the cost shown by Update) changes
			// even when the transition is refused.
			currentPowerupSelection = powerupType;
			StartCoroutine(SetStateDestination(States.Upgrade));
		}


		IEnumerator UpgradePowerup(AbilityType powerupType)
		{
			// While true, this flag also blocks SetStateDestination, so the view cannot change
			// mid-upgrade.
			if(upgrading == false)
			{	
				upgrading = true;
				
				yield return new WaitForEndOfFrame();
				
				// Update upgrade animations
				Animator prop = plate.GetChild((int)powerupType).GetChild(0).gameObject.GetComponent<Animator>();
				// Indexed by the rank before RankUp: at rank 2 this lights ranks[2], the third
				// sign, which is the next one after those lit on entry.
				ranks[PowerupData.instance.GetRank(powerupType)].SetBool("Active", true);

				// prop is null when the prop's first child has no Animator; the Purchase pulse is
				// then skipped.
				if(prop != null) { prop.SetBool("Purchase", true); }

				// Holds Purchase true for about one frame, so it acts as a short trigger.
				yield return new WaitForSeconds(Time.deltaTime);

				yield return new WaitForEndOfFrame();

				if(prop != null) { prop.SetBool("Purchase", false); }

				// Update data upgrade
				menu.GetComponent<Animator>().SetBool("Upgrading", true);
	
				// Rank changes here, so the GetRank call below reads the new rank.
				PowerupData.instance.RankUp(powerupType);

				// Update sprite in the middle of the animation.
				yield return new WaitForSeconds(animations.menuUpgrading / 2);
				// Swapped at half of menuUpgrading; with menuSpritesPath "Menus", powerup X and
				// new rank 3 it loads "Menus/X/XRank3".
				menuSprite = Resources.Load<Sprite>(menuSpritesPath + "/" + currentPowerupSelection.ToString() + "/" + currentPowerupSelection.ToString() + "Rank" + PowerupData.instance.GetRank(powerupType));

				yield return new WaitForEndOfFrame();
				menu.GetComponent<Animator>().SetBool("Upgrading", false);

				yield return new WaitForSeconds(animations.menuUpgrading / 2);

				// The whole upgrade takes about menuUpgrading plus a few frames before another can
				// start.
				upgrading = false;
			}
			else
				print("DEBUG - Manager:UpgradePowerup\nWarning: An UpgradePowerup coroutine is already running!\nWait until the current coroutine is done before starting another one.");
		}

		IEnumerator HandleSelectionPowerupAnimations()
		{
			// The null value is to pause selections before each animation.
			selectionAnimators.Add(null);

			// The Sack then holds one null plus one entry per icon that has an animator.
			foreach(PowerupSelection powerup in selectionPowerups)
			{
				if(powerup.animator != null)
				{
					selectionAnimators.Add(powerup.animator);
				}
			}

			// Checked once per pass, so the loop ends at the first check after the state leaves
			// Selection.
			while(state == States.Selection)
			{
				
				Animator current = selectionAnimators.GetValue(true);

				yield return new WaitForEndOfFrame();
				
				// A null draw plays nothing and only waits the idle gap.
				if(current != null)
				{
					current.SetBool("Active", true);
					yield return new WaitForSeconds(Time.deltaTime * 2);


					yield return new WaitForEndOfFrame();
					current.SetBool("Active", false);
					// Waits for the length of the clip on layer 0, so the next draw starts after
					// this icon's animation has finished.
					yield return new WaitForSeconds(current.GetCurrentAnimatorClipInfo(0)[0].clip.length);
				}
				
				// The idle gap is a fresh random float between the range's x and y on every pass.
				yield return new WaitForSeconds(Random.Range(animations.selectionIdleWaitRange.x, animations.selectionIdleWaitRange.y));
			}

			// Reached only when the loop ends on its own, not when it is stopped from outside.
			selectionAnimators.Clear();
		}

		public void UpgradeSelection()
		{
			StartCoroutine(UpgradePowerup(currentPowerupSelection));
		}

		void Update()
		{
			// Update shop interface.
			UI.totalMoney.text = "x " + PlayerStats.instance.money;
			// Cost follows currentPowerupSelection, which is None after returning to selection.
			UI.cost.text = "x " + PowerupData.instance.GetCost(currentPowerupSelection);
            UI.goldenSushi.text = GameData.current.goldenSushiCount.ToString();
        }
	}
}
