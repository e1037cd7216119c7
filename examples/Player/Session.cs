// The Player's loop: starts the engine stand-in at a scene with the game's saves in a folder,
// steps frames of 1/60 s and feeds the touches and keys of a script's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public class Session
	{
		/// <summary>
		/// Wait and Key turn seconds into a count of these frames of about 0.0167 s each.
		/// </summary>
		public const float Frame = 1f / 60f;
		/// <summary>A device gives a new touch the lowest free finger id; the Session holds one touch at a time.</summary>
		const int Finger = 0;
		/// <summary>
		/// When output is null, the engine's log lines and scene names are not printed, and show
		/// writes nothing.
		/// </summary>
		readonly TextWriter output;

		public Session(string dataDir, string scene = "Loading", int? seed = null, int width = 1920, int height = 1080, TextWriter output = null)
		{
			this.output = output;
			// Reset must come first: it clears the previous session's objects, registrations and
			// hooks, including LogSink and SceneLoaded, which are set below.
			Engine.Reset();
			Directory.CreateDirectory(dataDir);
			Application.persistentDataPath = Path.GetFullPath(dataDir);
			Screen.width = width;
			Screen.height = height;
			if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
			if (output != null)
			{
				Engine.LogSink = line => output.WriteLine(line);
				Engine.SceneLoaded = name => output.WriteLine("== scene " + name);
			}
			// RegisterAll must run before StartScene, because StartScene looks up the scene's
			// builder and runs it at once.
			Scenes.RegisterAll();
			Engine.StartScene(scene);
		}

		public void Step(IList<Touch> touches = null, ICollection<KeyCode> keys = null) => Engine.Step(Frame, touches, keys);

		public void Wait(float seconds)
		{
			// The count is rounded: 0.5 s gives 30 frames, 0.01 s gives round(0.6) = 1, and 0.005
			// s gives 0, so nothing runs.
			for (int i = 0, n = (int)Math.Round(seconds / Frame); i < n; i++) Step();
		}

		public void Tap(Vector2 screen)
		{
			int id = Finger;
			// A tap spans two frames: Began, then Ended at the same point with the same finger.
			Step(new[] { new Touch { fingerId = id, position = screen, phase = TouchPhase.Began, tapCount = 1 } });
			Step(new[] { new Touch { fingerId = id, position = screen, phase = TouchPhase.Ended, tapCount = 1 } });
		}

		public void Tap(string name) => Tap(ScreenPointOf(name));

		public void Drag(string from, string to, int frames = 8)
		{
			int id = Finger;
			// A drag takes frames + 2 steps: Began at a, then Moved steps along the straight line,
			// the last of them at b, then Ended; with 8 frames, each Moved step goes an eighth of
			// b - a, and its deltaPosition is that step.
			Vector2 a = ScreenPointOf(from), b = ScreenPointOf(to), last = a;
			Step(new[] { new Touch { fingerId = id, position = a, phase = TouchPhase.Began } });
			for (int i = 1; i <= frames; i++)
			{
				Vector2 p = a + (b - a) * (i / (float)frames);
				Step(new[] { new Touch { fingerId = id, position = p, deltaPosition = p - last, phase = TouchPhase.Moved } });
				last = p;
			}
			Step(new[] { new Touch { fingerId = id, position = b, phase = TouchPhase.Ended } });
		}

		public void Key(KeyCode key, float seconds = Frame)
		{
			// The key is held for at least one frame: the default gives 1 frame, and 0.5 s gives
			// 30.
			for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / Frame)); i < n; i++) Step(null, new[] { key });
		}

		/// <summary>What a native plug-in or an animation event does: calls a method on the named object.</summary>
		public void Send(string objectName, string method, string arg = null)
		{
			GameObject go = GameObject.Find(objectName) ?? throw new ArgumentException("No active object named " + objectName);
			// The first component with a method of that name, chosen as FindMethod does, decides
			// only how arg is converted; SendMessage then delivers it to the object.
			MethodInfo found = go.GetComponents<MonoBehaviour>().Select(c => Engine.FindMethod(c.GetType(), method)).FirstOrDefault(m => m != null);
			go.SendMessage(method, arg != null ? Convert(arg, found?.GetParameters().FirstOrDefault()?.ParameterType) : null);
		}

		static object Convert(string arg, Type type)
		{
			// Without a known parameter type, or for string or object, the argument stays the raw
			// word(s).
			if (type == null || type == typeof(string) || type == typeof(object)) return arg;
			// An object argument is found by Find first, then among all live objects by exact
			// name, inactive ones included.
			GameObject named = GameObject.Find(arg) ?? Engine.AllGameObjects().FirstOrDefault(g => g.name == arg);
			if (typeof(GameObject).IsAssignableFrom(type)) return named;
			if (typeof(Component).IsAssignableFrom(type)) return named?.GetComponent(type);
			if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(arg);
			if (type.IsEnum) return Enum.Parse(type, arg);
			// Numbers are parsed in the invariant culture, so "1.5" reads as 1.5 on any machine.
			return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The screen point of the named active object's enabled collider (or of the object).</summary>
		public Vector2 ScreenPointOf(string name)
		{
			var candidates = Engine.AllGameObjects().Where(g => g.name == name && g.activeInHierarchy).ToList();
			// Among active objects of that name, one with an enabled Collider2D is preferred; the
			// point is the collider's offset taken into world space, then projected by the main
			// camera.
			GameObject go = candidates.FirstOrDefault(g => g.GetComponent<Collider2D>() is Collider2D c && c.enabled) ?? candidates.FirstOrDefault()
				?? throw new ArgumentException("No active object named " + name);
			Collider2D col = go.GetComponent<Collider2D>();
			Vector3 world = col != null ? go.transform.TransformPoint(col.offset) : go.transform.position;
			return Camera.main.WorldToScreenPoint(world);
		}

		public string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			foreach (var g in Engine.AllGameObjects().Where(g => g.activeInHierarchy))
				foreach (var t in g.GetComponents<UnityEngine.UI.Text>().Where(t => t.enabled))
					sb.AppendLine("  " + g.name + ": " + t.text);
			Camera cam = Camera.main;
			foreach (var g in Engine.AllGameObjects().Where(g => g.activeInHierarchy))
			{
				Collider2D c = g.GetComponent<Collider2D>();
				// Each active object with an enabled collider is listed with the screen point that
				// tap NAME would use, rounded, as in "Wear Button @ 960,270", so a script can tap
				// it by name or by numbers.
				if (c == null || !c.enabled || cam == null) continue;
				Vector3 p = cam.WorldToScreenPoint(g.transform.TransformPoint(c.offset));
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} @ {1:F0},{2:F0}", g.name, p.x, p.y));
			}
			return sb.ToString();
		}

		public void Quit() => Engine.Quit();

		/// <summary>Runs one script command; returns false on quit.</summary>
		public bool Execute(string line)
		{
			int hash = line.IndexOf('#');
			// Everything from '#' on is a comment, so a name containing '#' can't be given.
			if (hash >= 0) line = line.Substring(0, hash);
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return true;
			Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
			switch (w[0])
			{
				case "wait": Wait(num(1)); break;
				case "tap":
					// Exactly two words after tap, the first a number, mean screen coordinates
					// ("tap 960 540"); otherwise all the words form one name ("tap Wear Button").
					if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _)) Tap(new Vector2(num(1), num(2)));
					else Tap(string.Join(" ", w.Skip(1)));
					break;
				case "drag":
					int to = Array.IndexOf(w, "to");
					// The words between drag and "to" name the start and the words after it name
					// the end: "drag Left Skin Arrow to Wear Button" gives "Left Skin Arrow" and
					// "Wear Button".
					Drag(string.Join(" ", w.Skip(1).Take(to - 1)), string.Join(" ", w.Skip(to + 1)));
					break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w.Length > 2 ? num(2) : Frame); break;
				case "send":
					// The object's name may have spaces: the longest run of words that names an object.
					if (w.Length < 3) throw new ArgumentException("send OBJECT METHOD [ARG]");
					// i runs from the last word down to 2: words 1..i-1 form the name and w[i] is
					// the method. In "send Skin Selector Wear 3", i = 4 tries "Skin Selector Wear"
					// and i = 3 finds "Skin Selector", so Wear is called with "3"; if no name
					// matches, m is 2 and the one-word name makes Send throw.
					int m = Enumerable.Range(2, w.Length - 2).Reverse().FirstOrDefault(i => GameObject.Find(string.Join(" ", w.Skip(1).Take(i - 1))) != null);
					if (m == 0) m = 2;
					Send(string.Join(" ", w.Skip(1).Take(m - 1)), w[m], w.Length > m + 1 ? string.Join(" ", w.Skip(m + 1)) : null);
					break;
				case "show": output?.Write(Show()); break;
				case "quit": return false;
				default: throw new ArgumentException("Unknown command: " + w[0]);
			}
			return true;
		}

		public void Run(TextReader script)
		{
			string line;
			while ((line = script.ReadLine()) != null)
			{
				// Argument, format and index errors print "! line: message" and the script goes
				// on; any other exception leaves Run without reaching Quit.
				try { if (!Execute(line)) break; }
				catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) { output?.WriteLine("! " + line.Trim() + ": " + e.Message); }
			}
			Quit();
		}
	}
}
