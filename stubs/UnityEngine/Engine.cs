// Stand-in for the Unity engine's player loop: scenes, the frame order, messages, Invoke,
// coroutines and destroys. The Player (examples/Player) and the tests drive it through the
// public members of Engine: register scene builders and prefabs, start a scene, step frames
// with touches and keys, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal class PendingInvoke
		{
			public readonly string method;
			public float due;
			public readonly float repeat;
			public PendingInvoke(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
		static string pendingScene;
		internal static Scene activeScene = new Scene("");
		internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad");
		internal static Scene ActiveSceneForNew => activeScene;
		internal static bool Building => buildDepth > 0;
		internal static bool BuildingAsset;
		static int buildDepth;

		/// <summary>Every line the engine logs; the Player prints them, the tests read them.</summary>
		public static readonly List<string> Log = new List<string>();
		public static Action<string> LogSink;
		/// <summary>Called after each scene load with the scene's name.</summary>
		public static Action<string> SceneLoaded;

		/// <summary>Forgets every object, scene, asset and input: a fresh engine.</summary>
		public static void Reset()
		{
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			foreach (var o in resources.Values) o.destroyed = true;
			objects.Clear(); sceneBuilders.Clear(); resources.Clear(); destroyQueue.Clear(); endOfFrame.Clear();
			Physics2D.Reset(); LayerMask.Reset(); Input.Reset();
			pendingScene = null; activeScene = new Scene(""); buildDepth = 0; BuildingAsset = false;
			Log.Clear(); LogSink = null; SceneLoaded = null;
			Time.Reset(); Screen.width = 1920; Screen.height = 1080;
			Application.quitting = false;
		}

		public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

		/// <summary>Builds a prefab (an asset: no messages, never found) and puts it at a Resources path.</summary>
		public static GameObject RegisterPrefab(string path, Func<GameObject> build)
		{
			GameObject go;
			bool wasAsset = BuildingAsset;
			BuildingAsset = true; buildDepth++;
			try { go = build(); }
			finally { buildDepth--; BuildingAsset = wasAsset; }
			resources[path] = go;
			return go;
		}
		public static void RegisterAsset(string path, Object asset) => resources[path] = asset;
		internal static Object LoadAsset(string path) => resources.TryGetValue(path, out var o) ? o : null;

		/// <summary>Loads a scene at once (as the first scene of a run is loaded).</summary>
		public static void StartScene(string name) { pendingScene = name; LoadPendingScene(); }

		/// <summary>Runs one frame of deltaTime seconds (before time scale) with the given input.</summary>
		public static void Step(float deltaTime, IList<Touch> touches = null, ICollection<KeyCode> keys = null)
		{
			Time.BeginFrame(deltaTime);
			Input.BeginFrame(touches, keys);
			RunStarts();
			Time.fixedAccumulator += Time.deltaTime;
			while (Time.fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				Broadcast("FixedUpdate");
				Time.inFixed = false;
				Physics2D.Simulate();
			}
			Broadcast("Update");
			RunCoroutinesAndInvokes();
			Broadcast("LateUpdate");
			Render();
			foreach (var c in endOfFrame.ToList()) { endOfFrame.Remove(c); if (c.Alive) c.Step(); }
			ProcessDestroys();
			if (pendingScene != null) LoadPendingScene();
		}

		/// <summary>Quits as the application does: OnApplicationQuit to every behaviour.</summary>
		public static void Quit()
		{
			Application.quitting = true;
			foreach (var b in LiveBehaviours().ToList()) Call(b, "OnApplicationQuit", null, false);
		}

		public static IEnumerable<GameObject> AllGameObjects() => LiveObjects();

		// ---- internals ----

		internal static void Register(GameObject go) => objects.Add(go);
		internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => o.Live).ToList();
		static IEnumerable<MonoBehaviour> LiveBehaviours() => LiveObjects().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var g in LiveObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		static void Broadcast(string message)
		{
			foreach (var b in LiveBehaviours())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, null, false);
		}

		/// <summary>Each enabled camera renders: OnPreCull, then OnRenderImage(source, destination), to the behaviours on it.</summary>
		static void Render()
		{
			foreach (var b in LiveBehaviours())
			{
				if (!b.enabled || !b.started || b.destroyed || !(b.GetComponent<Camera>() is Camera cam) || !cam.enabled) continue;
				Call(b, "OnPreCull", null, false);
				MethodInfo m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// Both textures are new and blank on every call here, unlike Unity, where source
				// holds the camera's rendered image and what the method writes to destination is
				// shown.
				try { m?.Invoke(b, new object[] { new RenderTexture(), new RenderTexture() }); }
				catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			}
		}

		static void RunStarts()
		{
			foreach (var b in LiveBehaviours())
				if (b.enabled && !b.started && b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null, false);
				}
		}

		static void RunCoroutinesAndInvokes()
		{
			foreach (var b in LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (b.destroyed) continue;
				foreach (var inv in b.invokes.ToList())
				{
					if (inv.due > Time.time + 1e-6f || !b.invokes.Contains(inv)) continue;
					if (inv.repeat > 0) inv.due += inv.repeat; else b.invokes.Remove(inv);
					Call(b, inv.method, null, false);
				}
				if (!b.gameObject.activeInHierarchy) continue;
				foreach (var c in b.coroutines.ToList())
					if (c.Alive && c.ReadyInUpdate()) c.Step();
			}
		}

		internal static void WaitForEndOfFrame(Coroutine c) => endOfFrame.Add(c);

		/// <summary>Awake (and OnEnable) of a component added to an active object outside a build.</summary>
		internal static void WakeComponent(Component c)
		{
			if (!(c is Behaviour b) || b.awoken) return;
			b.awoken = true;
			if (c is MonoBehaviour) Call(b, "Awake", null, false);
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) EnableBehaviour(b);
		}

		internal static void EnableBehaviour(Behaviour b)
		{
			if (b.enabledCalled) return;
			b.enabledCalled = true;
			if (b is MonoBehaviour) Call(b, "OnEnable", null, false);
		}

		internal static void DisableBehaviour(Behaviour b)
		{
			if (!b.enabledCalled) return;
			b.enabledCalled = false;
			if (b is MonoBehaviour) Call(b, "OnDisable", null, false);
		}

		internal static void ActivationChanged(GameObject root, bool active)
		{
			foreach (var t in root.transform.SelfAndDescendants().ToList())
			{
				var g = t.gameObject;
				if (g.destroyed || g.activeInHierarchy != active) continue;
				foreach (var b in g.components.OfType<Behaviour>().ToList())
				{
					if (b.destroyed) continue;
					if (active)
					{
						if (!g.activeInHierarchy) break;
						if (!b.awoken) WakeComponent(b);
						else if (b.enabled) EnableBehaviour(b);
					}
					else
					{
						if (b.enabled) DisableBehaviour(b);
						if (b is MonoBehaviour m) foreach (var c in m.coroutines.ToList()) c.Stop();
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

		static void ProcessDestroys()
		{
			var due = destroyQueue.Where(p => p.Value <= Time.time + 1e-6f).ToList();
			foreach (var p in due) destroyQueue.Remove(p);
			foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				var all = go.transform.SelfAndDescendants().ToList();
				bool active = go.activeInHierarchy;
				foreach (var t in all)
					foreach (var b in t.gameObject.components.OfType<Behaviour>())
						if (active && t.gameObject.activeInHierarchy && b.enabled && !b.destroyed && !go.isAsset) DisableBehaviour(b);
				foreach (var t in all)
					foreach (var b in t.gameObject.components.OfType<Behaviour>())
						if (b.awoken && !b.destroyed && !go.isAsset) Call(b, "OnDestroy", null, false);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (var t in all)
				{
					foreach (var c in t.gameObject.components) { c.destroyed = true; if (c is MonoBehaviour m) { m.coroutines.Clear(); m.invokes.Clear(); } }
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				if (c is Behaviour b && !b.destroyed && c.gameObject.Live)
				{
					if (c.gameObject.activeInHierarchy && b.enabled) DisableBehaviour(b);
					if (b.awoken) Call(b, "OnDestroy", null, false);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour m) { m.coroutines.Clear(); m.invokes.Clear(); }
			}
			else obj.destroyed = true;
		}

		internal static void RequestSceneLoad(string name) => pendingScene = name;

		static void LoadPendingScene()
		{
			string name = pendingScene;
			pendingScene = null;
			if (!sceneBuilders.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			foreach (var go in LiveObjects().Where(g => g.scene != DontDestroyScene && g.transform.parent == null).ToList())
				DestroyNow(go);
			destroyQueue.RemoveAll(p => p.Key.destroyed);
			activeScene = new Scene(name);
			buildDepth++;
			try { build(); }
			finally { buildDepth--; }
			Engine.SceneLoaded?.Invoke(name);
			foreach (var go in LiveObjects().Where(g => g.scene == activeScene && g.transform.parent == null).ToList())
				if (go.activeInHierarchy) ActivationChanged(go, true);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		/// <summary>The method a message of that name calls on the type: the one with the fewest parameters (at most one), whatever its access, base types too.</summary>
		public static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methodCache[(type, name)] = m;
		}

		/// <summary>Calls a message; an exception is logged and the frame goes on. Returns whether a method was found.</summary>
		internal static bool Call(Component target, string method, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(target.GetType(), method);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
				// Any message method returning an IEnumerator is started as a coroutine here,
				// Update included; Unity runs Start and some event messages this way, but not
				// Update, LateUpdate or FixedUpdate.
				if (result is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (Exception ex) { Debug.LogException(ex); }
			return true;
		}
	}

	/// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		float resumeAt;
		internal bool Alive { get; private set; } = true;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal bool Runs(IEnumerator e) => stack.Contains(e);
		internal void Stop() { Alive = false; owner.coroutines.Remove(this); }

		internal bool ReadyInUpdate()
		{
			switch (waiting)
			{
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return Time.time + 1e-6f >= resumeAt;
				case Coroutine c: return !c.Alive;
				default: return true;
			}
		}

		internal void Step()
		{
			while (Alive)
			{
				bool moved;
				try { moved = stack.Peek().MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = stack.Peek().Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waiting = y;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				if (y is WaitForEndOfFrame) Engine.WaitForEndOfFrame(this);
				return;
			}
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Copies objects as Instantiate does.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			// An Object that is neither a GameObject nor a Component comes back as itself, not
			// copied, unlike Unity's Instantiate, which returns a new copy of a material or other
			// asset.
			if (source == null) return original;
			var map = new Dictionary<Object, Object>();
			bool wasAsset = Engine.BuildingAsset;
			Engine.BuildingAsset = false;
			GameObject copy;
			try { copy = CopyTree(source, map); }
			finally { Engine.BuildingAsset = wasAsset; }
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			Transform t = copy.transform;
			if (parent != null) t.SetParent(parent, position.HasValue);
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			if (copy.activeInHierarchy && !Engine.Building) Engine.ActivationChanged(copy, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
			dst.activeSelfValue = src.activeSelf;
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (var c in src.components.Skip(1))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectValue = dst;
				if (c is Behaviour b) ((Behaviour)nc).enabledRaw = b.enabled;
				dst.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.children.ToList())
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.SetParentRaw(dt);
			}
			return dst;
		}

		static bool IsStub(Type t) => t.Assembly == typeof(Cloner).Assembly;

		static IEnumerable<FieldInfo> SerializedFields(Type type, Type stopAt)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly && !IsStub(t)) continue;
					if (IsStub(t) ? !f.IsInitOnly : (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
				}
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			Type stop = src is Component ? (src is MonoBehaviour ? typeof(MonoBehaviour) : typeof(Component)) : null;
			foreach (var f in SerializedFields(src.GetType(), stop))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(CopyValue(e, t.GetGenericArguments()[0], map));
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate))
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			// Any other reference, such as a dictionary or a delegate, is shared with the original
			// here; Unity does not serialize such fields, so its copy keeps what the component's
			// construction gives.
			return v;
		}
	}
}
