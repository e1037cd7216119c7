// Scenes Breakdown (the chest after a won wave, gold particles drawn to the total) and Shop (the
// store: powerup selection and upgrades, power reset, tentacle regeneration; also the death scene).
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Breakdown;
using MITETOR.Unity.SushiSlap.Store;
using UnityEngine;
using StoreManager = MITETOR.Unity.SushiSlap.Store.Manager;
using StorePowerupSelection = MITETOR.Unity.SushiSlap.Store.PowerupSelection;
using StoreTouchFinder = MITETOR.Unity.SushiSlap.Store.TouchFinder;
using BreakdownTouchFinder = MITETOR.Unity.SushiSlap.Breakdown.TouchFinder;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>Where the store's upgrade menu finds its sign sprites: "path/Type/TypeRankN".</summary>
		const string MenuSpritesPath = "Upgrade Menus";

		/// <summary>
		/// Before the two scenes are registered, each powerup type gets one 1x1 placeholder sprite
		/// for each rank 0 to 5, keyed by the menu path, the type and a name such as
		/// "BlowfishRank3" for Blowfish at rank 3.
		/// </summary>
		static partial void RegisterBetweenWaves()
		{
			for (AbilityType type = AbilityType.Blowfish; type <= AbilityType.Volcano; type++)
				for (int rank = 0; rank <= 5; rank++)
				{
					string name = type + "Rank" + rank;
					// Each texture is named like the last part of its key, and the sprite covers
					// the whole texture with its pivot at the centre.
					Engine.RegisterAsset(MenuSpritesPath + "/" + type + "/" + name, Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)));
				}
			Engine.RegisterScene("Breakdown", Breakdown);
			Engine.RegisterScene("Shop", Shop);
		}

		/// <summary>
		/// The screen after a won wave: the wave's and the total gold labels, a chest with a 3 by 3
		/// box, and a button that opens Shop.
		/// </summary>
		static void Breakdown()
		{
			MainCamera();
			Add<BreakdownTouchFinder>(Obj("Touch Finder"));
			var thisWave = Label("Gold This Wave", null, "", -3, 3.5f);
			var total = Label("Total Gold", null, "", 3, 3.5f);
			// The cast to Transform picks the overload that takes a parent transform, and a null
			// parent makes the chest a root object at (0, -0.5).
			GameObject chest = Obj("Chest", (Transform)null, 0, -0.5f);
			Box(chest, 3, 3);
			Add<Chest>(chest, "goldEarnedThisWave", thisWave, "totalGold", total, "fallingAnimation", Clip("Chest Falling", 1f));
			GameObject next = Obj("Continue Button", (Transform)null, 6.5f, -4);
			Box(next, 2, 1);
			Add<BreakdownSceneButton>(next, "scene", "Shop", "audio", Sound(next));

			// The gold particles (their systems play on awake), each drawn to the total in its own way.
			GameObject linear = Obj("Linear Gold Particles", (Transform)null, -6, -3), move = Obj("Move Gold Particles", (Transform)null, -3, -3);
			GameObject self = Obj("Self Gold Particles", (Transform)null, 3, -3), spherical = Obj("Spherical Gold Particles", (Transform)null, 6, -3);
			Add<particleAttractorLinear>(linear, "target", total.transform);
			Add<particleAttractorMove>(move, "target", total.transform);
			Add<particleAttractorSelf>(self);
			// Three of the attractors pull toward the Total Gold label's transform; the self
			// attractor gets no target.
			Add<particleAttractorSpherical>(spherical, "target", total.transform);
			// Play is called only after all four attractors are attached, on the ParticleSystem
			// each of the four objects is expected to carry by then.
			foreach (GameObject system in new[] { linear, move, self, spherical }) system.GetComponent<ParticleSystem>().Play();
		}

		/// <summary>
		/// The store has a selection screen and an upgrade screen, both roots whose Animators the
		/// Store Manager receives; only the selection screen stays active once the scene is built.
		/// </summary>
		static void Shop()
		{
			MainCamera();
			Add<StoreTouchFinder>(Obj("Touch Finder"));
			GameObject selection = Obj("Selection Screen"), upgrade = Obj("Upgrade Screen");

			// The upgrade screen: the menu sign, five rank signs, the plate (one prop per powerup, its
			// animator the first child, then one particle object per rank) and the upgrade button.
			GameObject menu = Obj("Upgrade Menu", upgrade, 0, 1.5f);
			Add<SpriteRenderer>(menu);
			Add<Animator>(menu);
			var ranks = new Animator[5];
			// The five rank signs stand 2 units apart on one row: i = 0 gives x = -4 and i = 4
			// gives x = 4.
			for (int i = 0; i < ranks.Length; i++) ranks[i] = Add<Animator>(Obj("Rank Sign " + (i + 1), upgrade, -4 + 2 * i, -0.5f));
			GameObject plate = Obj("Plate", upgrade, 0, -3);
			for (AbilityType type = AbilityType.Blowfish; type <= AbilityType.Volcano; type++)
			{
				GameObject prop = Obj(type + " Prop", plate);
				Add<Animator>(Obj(type + " Prop Image", prop));
				// Six particle objects per prop, one for each rank 0 to 5 (the same rank range as
				// the sprites registered above). All of them start inactive, and so does the prop.
				var particles = new GameObject[6];
				for (int rank = 0; rank < particles.Length; rank++)
				{
					particles[rank] = Obj(type + " Rank " + rank + " Particles", prop);
					particles[rank].SetActive(false);
				}
				Add<AbilitieParticles>(prop, "PowerupType", type, "Particles", particles);
				prop.SetActive(false);
			}
			GameObject upgradeButton = Obj("Upgrade Button", upgrade, 5, -3);
			Box(upgradeButton, 2, 1);
			Add<UpgradeButton>(upgradeButton, "audio", Sound(upgradeButton));

			// The three settings objects are plain instances whose fields are filled by name
			// through Set before they are handed to the Store Manager.
			var parameters = new StoreManager.UpgradeParameters();
			Set(parameters, "Menu", menu);
			Set(parameters, "Ranks", ranks);
			// The same constant that keyed the registered rank sprites, so the menu's lookups find
			// them.
			Set(parameters, "MenuSpritesPath", MenuSpritesPath);
			Set(parameters, "Plate", plate.transform);
			var durations = new StoreManager.AnimationDurations();
			Set(durations, "SelectionEntering", Clip("Selection Entering", 0.5f));
			Set(durations, "SelectionLeaving", Clip("Selection Leaving", 0.5f));
			Set(durations, "UpgradeEntering", Clip("Upgrade Entering", 0.5f));
			Set(durations, "UpgradeLeaving", Clip("Upgrade Leaving", 0.5f));
			Set(durations, "MenuUpgrading", Clip("Menu Upgrading", 1f));
			Set(durations, "SelectionIdleWaitRange", new Vector2(1, 3));
			var ui = new StoreManager.UISetup();
			Set(ui, "Cost", Label("Cost", upgrade.transform, "", 5, -1.5f));
			Set(ui, "TotalMoney", Label("Total Money", null, "", -3, 4.3f));
			Set(ui, "GoldenSushi", Label("Golden Sushi", null, "", 3, 4.3f));
			Add<StoreManager>(Obj("Store Manager"), "selection", Add<Animator>(selection), "upgrade", Add<Animator>(upgrade),
				"upgradeParameters", parameters, "animations", durations, "UI", ui);
			// The upgrade screen is hidden only after the Store Manager holds its Animator.
			upgrade.SetActive(false);

			// The selection screen: one icon per powerup, not purchased or purchased (rank above 0).
			for (AbilityType type = AbilityType.Blowfish; type <= AbilityType.Volcano; type++)
			{
				// Icons are spaced by the enum's integer value, three units per step: a value of 0
				// gives x = -6 and a value of 4 gives x = 6.
				GameObject icon = Obj(type + " Icon", selection, -6 + 3 * (int)type, 1);
				Box(icon, 2, 2);
				GameObject purchased = Obj(type + " Purchased", icon);
				Add<Animator>(purchased, "clip", Clip(type + " Idle", 0.5f));
				// Only the not-purchased child starts visible; the purchased child with its idle
				// clip starts hidden.
				purchased.SetActive(false);
				Add<StorePowerupSelection>(icon, "PowerupType", type, "notPurchased", Obj(type + " Not Purchased", icon), "purchased", purchased,
					"audio", Sound(icon));
			}

			GameObject back = Obj("Back Button", (Transform)null, -7.5f, 4);
			Box(back, 2, 1);
			Add<BackButton>(back);
			GameObject reset = Obj("Power Reset", (Transform)null, 7.5f, 4);
			Box(reset, 2, 1);
			GameObject effect = Obj("Power Reset Effect", reset);
			effect.SetActive(false);
			Add<PowerReset>(reset, "audio", Sound(reset), "effect", effect, "touch", Obj("Power Reset Touch", reset));
			GameObject regenerate = Obj("Regenerate Button", (Transform)null, -7.5f, -4);
			Box(regenerate, 2, 1);
			Add<RenegerateButton>(regenerate);
			GameObject tentReset = Obj("Tentacle Reset Button", (Transform)null, -4.5f, -4);
			Box(tentReset, 2, 1);
			Add<TentReset>(tentReset);
			// A root button, since its parent is null, that loads the MainMenu scene.
			SceneButton("Main Menu Button", null, "MainMenu", 7.5f, -4);
		}
	}
}
