// Starts the Player's scenes for a test: a fresh data folder, the game's static state as at a
// new start, and a saved game written first with GamePersistenceUtil when the test needs one.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using MITETOR.Unity.SushiSlap.Battle;
using MITETOR.Unity.SushiSlap.Battle.Enemies;
using MITETOR.Unity.SushiSlap.Battle.Sushi;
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

		/// <summary>The battle's enemies (the tutorial's aside).</summary>
		public static List<Enemy> Enemies() => UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => !(e is TutorialEnemy)).ToList();

		static bool OnScreen(Enemy e) => e.collider.enabled && Mathf.Abs(e.transform.position.x) < 8f;

		/// <summary>Steps frames until an enemy that can be slapped is on screen (and is the one asked for).</summary>
		public static Enemy OnScreenEnemy(Player.Session s, Func<Enemy, bool> which = null)
		{
			for (float end = Time.time + 15f; Time.time < end; s.Step())
			{
				Enemy e = Enemies().FirstOrDefault(x => OnScreen(x) && (which == null || which(x)));
				if (e != null) return e;
			}
			throw new TimeoutException("no enemy came");
		}

		/// <summary>A tap on the enemy: the slap a player gives it.</summary>
		public static void Slap(Player.Session s, Enemy e) => s.Tap(Camera.main.WorldToScreenPoint(e.transform.position));

		/// <summary>The battle scene, opened through Loading with the save.</summary>
		public static Player.Session Battle(GameData save) => Open("MainStageTest", save);

		/// <summary>Makes sushi when it runs low and slaps the nearest enemy, until the wave ends (or 400 tries).</summary>
		public static void SlapUntilTheWaveEnds(Player.Session s)
		{
			var manager = Find<Manager>();
			for (int i = 0; i < 400 && manager.stage != Manager.Stages.End; i++)
			{
				if (SushiManager.instance.sushi < 2) MakeSushi(s);
				Enemy target = Enemies().Where(OnScreen).OrderBy(e => e.transform.position.magnitude).FirstOrDefault();
				if (target != null) Slap(s, target);
				s.Wait(0.2f);
			}
		}

		public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
		public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	}
}
