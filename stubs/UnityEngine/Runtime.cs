// Stand-in for the Unity engine's runtime services: Time, Input (touches and keys fed by the
// Player), Debug, Resources, Application, Screen and SceneManagement.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float unscaledStep;
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime => inFixed ? fixedDeltaTime : unscaledStep * timeScale;
		internal static float fixedAccumulator;
		internal static bool inFixed;
		internal static void Reset() { time = 0; timeScale = 1f; fixedDeltaTime = 0.02f; unscaledStep = 0; fixedAccumulator = 0; inFixed = false; }
		internal static void BeginFrame(float step)
		{
			unscaledStep = step;
			time += step * timeScale;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
		internal static void Reset() { current = new Touch[0]; held.Clear(); previous.Clear(); }
		internal static void BeginFrame(IList<Touch> touches, ICollection<KeyCode> keys)
		{
			current = touches == null ? new Touch[0] : touches.ToArray();
			previous = held;
			held = keys == null ? new HashSet<KeyCode>() : new HashSet<KeyCode>(keys);
		}
		public static Touch[] touches => current.ToArray();
		public static int touchCount => current.Length;
		public static Touch GetTouch(int index) => current[index];
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string line = string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0,8:F2}] {1}{2}", Time.time, kind, message);
			Engine.Log.Add(line);
			if (Engine.LogSink != null) Engine.LogSink(line);
		}
		public static void Log(object message) => Write("", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Engine.LoadAsset(path) as T;
		public static Object Load(string path) => Engine.LoadAsset(path);
	}

	public static class Application
	{
		/// <summary>
		/// Unity gives a fixed folder per app here; this stub starts at the system temp folder and
		/// lets callers change it.
		/// </summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
		public static bool isEditor => false;
		public static bool isPlaying => true;
		internal static bool quitting;
		public static void Quit() { if (!quitting) Engine.Quit(); }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen here is a settable 1920 by 1080, while in Unity width and height report the
		/// real display and cannot be set.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	/// <summary>Plain: vibration is a device's.</summary>
	public static class Handheld
	{
		public static void Vibrate() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public sealed class Scene
	{
		public string name { get; }
		internal Scene(string name) { this.name = name; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => Engine.activeScene;
		public static void LoadScene(string sceneName) => Engine.RequestSceneLoad(sceneName);
	}
}
