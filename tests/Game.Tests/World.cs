// Starts the Player's scenes for a test: a fresh data folder, the game's static state as at a
// new start, and a saved game written first with GamePersistenceUtil when the test needs one.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using MITETOR.Unity.SushiSlap.GameManagement;
using MITETOR.Unity.SushiSlap.SceneTransition;
using UnityEngine;

namespace Game.Tests
{
	public static class World
	{
		public static string NewDataDir() => Directory.CreateTempSubdirectory("game-test-").FullName;

		/// <summary>Puts every static field of the game back as a new process has it.</summary>
		public static void ResetGameStatics()
		{
			foreach (Type t in typeof(GameData).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					Type ft = f.FieldType;
					bool collection = typeof(ICollection).IsAssignableFrom(ft);
					bool state = ft == typeof(bool) || typeof(UnityEngine.Object).IsAssignableFrom(ft) || ft == typeof(GameData);
					if (f.IsLiteral || !(collection || state && !f.IsInitOnly)) continue;
					if (state) { f.SetValue(null, ft == typeof(bool) ? (object)false : null); continue; }
					object v = f.GetValue(null);
					if (v is Array a) { foreach (object e in a) (e as IList)?.Clear(); }
					else if (v is IList l) l.Clear();
					else v?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(v, null);
				}
		}

		/// <summary>Writes a saved game into the folder as the game itself saves it.</summary>
		public static void Save(string dir, GameData data)
		{
			ResetGameStatics();
			Application.persistentDataPath = dir;
			typeof(GamePersistenceUtil).GetField("_currentGameData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, data);
			GamePersistenceUtil.SaveGame();
		}

		/// <summary>A saved game whose battle tutorial is done.</summary>
		public static GameData Veteran(Action<GameData> change = null)
		{
			var data = new GameData { isBattleTutorialCompleted = true };
			change?.Invoke(data);
			return data;
		}

		public static Player.Session Start(string scene = "Loading", GameData save = null, string dir = null, int seed = 1, int width = 1920, int height = 1080)
		{
			dir = dir ?? NewDataDir();
			if (save != null) Save(dir, save);
			ResetGameStatics();
			return new Player.Session(dir, scene, seed, width, height);
		}

		/// <summary>The transition manager opens a scene (its redirects apply), as the game's buttons have it do.</summary>
		public static void GoTo(Player.Session s, string scene, float wait = 1f)
		{
			SceneTransitionManager.instance.StartCoroutine(SceneTransitionManager.instance.GoToScene(scene, false));
			s.Wait(wait);
			Xunit.Assert.Equal(scene, Scene);
		}

		/// <summary>Boots through Loading (the persistent managers live there) and opens a scene.</summary>
		public static Player.Session Open(string scene, GameData save, Action before = null, float wait = 1f)
		{
			var s = Start("Loading", save);
			s.Step();
			before?.Invoke();
			GoTo(s, scene, wait);
			return s;
		}

		/// <summary>Taps Nori, Rice and Protein in turn: one sushi combo each time.</summary>
		public static void MakeSushi(Player.Session s, int combos = 1)
		{
			for (int i = 0; i < combos; i++)
				foreach (string ingredient in new[] { "Nori", "Rice", "Protein" }) { s.Tap(ingredient); s.Wait(0.1f); }
		}

		public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
		public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	}
}
