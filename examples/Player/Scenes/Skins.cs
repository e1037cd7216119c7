// The MainMenu's SkinSelection stage: the skin selector with one text object per browsed skin,
// its lock and count texts, animators and materials, the two arrows and the wear button.
using MITETOR.Unity.SushiSlap;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// Everything built here sits under stage, either directly or through the Skin Selector
		/// object, so the stage's activation governs the whole selector.
		/// </summary>
		static partial void SkinSelectionStage(GameObject stage)
		{
			// texts[i] is the label for (SkinType)i, and the selector receives the array in that
			// order; every label starts inactive, at the same point, with the skin's name as its
			// text.
			var texts = new GameObject[SkinSelector.NumberOfSkins];
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i] = Label(((SkinType)i) + " Text", stage.transform, ((SkinType)i).ToString(), 0, 3).gameObject;
				texts[i].SetActive(false);
			}
			GameObject selectorObject = Obj("Skin Selector", stage);
			var selector = Add<SkinSelector>(selectorObject, "skintexts", texts,
				"locked", Label("Locked Text", stage.transform, "", 0, 2), "Count", Label("Challenge Count", stage.transform, "", 0, -2),
				"skinSelector", Add<Animator>(selectorObject), "Panpan", Add<Animator>(Obj("Panpan Preview", stage)),
				"TransitionAnim", Clip("Skin Transition", 1f),
				"materialHandling", new SkinSelector.MaterialFields { battleTentacleMaterial = BattleTentacleMaterial,
					shopTentacleMaterial = ShopTentacleMaterial, skinTextures = SkinTextures });
			// The arrows sit four units either side of centre, and left is true only for the one
			// named Left; each arrow has its own 1 by 1 collider, which is the point Session.Tap
			// aims at, and its own sound.
			foreach (var (name, x) in new[] { ("Left", -4f), ("Right", 4f) })
			{
				GameObject arrow = Obj(name + " Skin Arrow", stage, x, 0);
				Box(arrow);
				Add<SkinArrows>(arrow, "left", name == "Left", "skinselector", selector, "audio", Sound(arrow));
			}
			GameObject wear = Obj("Wear Button", stage, 0, -3.5f);
			Box(wear, 2, 1);
			Add<WearButton>(wear, "skinselector", selector, "audio", Sound(wear));
		}
	}
}
