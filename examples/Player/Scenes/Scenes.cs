// The Player's scenes and prefabs, built in code as the engine's scene files would hold them:
// only the objects and inspector values that the scripts look up, the art as blank placeholders.
using System;
using System.Reflection;
using MITETOR.Unity.SushiSlap;
using MITETOR.Unity.SushiSlap.CameraEffects;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>Assets shared by several scenes (one set per session).</summary>
		public static Material BattleTentacleMaterial, ShopTentacleMaterial;
		public static Texture[] SkinTextures;

		public static void RegisterAll()
		{
			BattleTentacleMaterial = new Material { name = "Battle Tentacle" };
			ShopTentacleMaterial = new Material { name = "Shop Tentacle" };
			SkinTextures = new Texture[Enum.GetValues(typeof(SkinType)).Length];
			for (int i = 0; i < SkinTextures.Length; i++) SkinTextures[i] = new Texture2D(1, 1) { name = ((SkinType)i).ToString() };
			for (int i = 0; i < Layers.Length; i++) LayerMask.SetLayerName(i, Layers[i]);
			RegisterBoot();
			RegisterBattle();
			RegisterBetweenWaves();
			RegisterDevTests();
		}

		static partial void RegisterBattle();
		static partial void RegisterBetweenWaves();
		static partial void RegisterDevTests();

		/// <summary>The project's layer names (Default is 0).</summary>
		static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Enemy", "Defense" };
		public static int Layer(string name) => LayerMask.NameToLayer(name);

		// ---- building helpers ----

		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0) => Obj(name, parent != null ? parent.transform : null, x, y);

		/// <summary>Adds a component and sets its inspector values: pairs of field name and value.</summary>
		public static T Add<T>(GameObject go, params object[] values) where T : Component
		{
			T c = go.GetComponent<T>();
			if (c == null || typeof(T) == typeof(AudioSource)) c = go.AddComponent<T>();
			for (int i = 0; i + 1 < values.Length; i += 2) Set(c, (string)values[i], values[i + 1]);
			return c;
		}

		/// <summary>Sets a field (whatever its access; an enum by name) or a property, as the inspector does.</summary>
		public static void Set(object target, string member, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(member, all);
				if (f != null) { f.SetValue(target, f.FieldType.IsEnum && !(value is Enum) ? Enum.Parse(f.FieldType, value.ToString()) : value); return; }
				PropertyInfo p = t.GetProperty(member, all);
				if (p != null && p.GetSetMethod(true) != null) { p.SetValue(target, value); return; }
			}
			throw new ArgumentException(target.GetType().Name + " has no member " + member);
		}

		public static BoxCollider2D Box(GameObject go, float width = 1, float height = 1, bool trigger = false)
			=> Add<BoxCollider2D>(go, "size", new Vector2(width, height), "isTrigger", trigger);

		public static AnimationClip Clip(string name, float length) => new AnimationClip { name = name, length = length };

		public static AnimationClip[] Clips(string prefix, int count, float length)
		{
			var clips = new AnimationClip[count];
			for (int i = 0; i < count; i++) clips[i] = Clip(prefix + " " + i, length);
			return clips;
		}

		public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
			=> Add<Text>(Obj(name, parent, x, y), "text", text);

		public static AudioSource Sound(GameObject go) => Add<AudioSource>(go, "clip", new AudioClip { name = go.name + " sound" });

		/// <summary>The main camera every scene has: orthographic, size 5, with the screen effects.</summary>
		public static GameObject MainCamera()
		{
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 0, -10);
			Add<Camera>(cam, "orthographicSize", 5f);
			Add<VignetteAndChromaticAberration>(cam);
			Add<CameraShake>(cam, "Degree", 0.2f, "Frequency", 0.02f, "perlinLength", 10f);
			Add<SimpleBlit>(cam);
			Add<Screensize>(cam);
			return cam;
		}
	}
}
