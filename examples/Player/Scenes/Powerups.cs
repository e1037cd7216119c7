// The powerup prefabs that the battle's powerup choice places, at Resources Powerups/<Type>: each
// its class on a Defense-layer collider; the active ones with the image child whose Image fill
// shows the cooldown and whose Animator shows the used state.
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups;
using MITETOR.Unity.SushiSlap.Battle.Defenses.Powerups.Derived;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		static void RegisterPowerups()
		{
			for (AbilityType type = AbilityType.Blowfish; type <= AbilityType.Volcano; type++)
			{
				AbilityType t = type;
				Engine.RegisterPrefab("Powerups/" + t, () => PowerupPrefab(t));
			}
		}

		static GameObject PowerupPrefab(AbilityType type)
		{
			GameObject go = Obj(type.ToString());
			go.layer = Layer("Defense");
			Box(go, 1.5f, 1.5f);
			if (type == AbilityType.SushiMaker)
			{
				Add<SushiMaker>(go, "powerupType", type, "count", Label("Count", go.transform, "0"));
				return go;
			}
			GameObject image = Obj("Image", go);
			Add<Image>(image);
			Add<Animator>(image);
			switch (type)
			{
				case AbilityType.Blowfish: Add<Blowfish>(go, "powerupType", type, "image", image); break;
				case AbilityType.Krunchy: Add<Krunchy>(go, "powerupType", type, "image", image, "fallingAnimation", Clip("Krunchy Falling", 1f)); break;
				case AbilityType.Mochi:
					Add<Mochi>(go, "powerupType", type, "image", image, "frost", new Material { name = "Frost" }, "fadeOut", Clip("Mochi Fade Out", 0.5f));
					break;
				case AbilityType.Volcano: Add<Volcano>(go, "powerupType", type, "image", image); break;
			}
			return go;
		}
	}
}
