// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour and the inspector attributes). Keeps Unity's fake null,
// activation, message and destroy rules; the frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type[] types;
		public RequireComponent(Type type) { types = new[] { type }; }
		public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
		public RequireComponent(Type type, Type type2, Type type3) { types = new[] { type, type2, type3 }; }
	}

	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() => instanceId;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => instanceId;

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, position, rotation);
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, position, rotation);

		/// <summary>Destroys the object at the end of the frame (or after t seconds of game time).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// This moves the root of whatever hierarchy the target is in. Unity applies
			// DontDestroyOnLoad only to root objects, or components on them, and only warns for a
			// child.
			if (go != null) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type).ToArray();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal SceneManagement.Scene scene;
		/// <summary>True for the Player's prefabs (assets): they get no messages and are never found.</summary>
		internal bool isAsset;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			scene = Engine.ActiveSceneForNew;
			isAsset = Engine.BuildingAsset;
			Engine.Register(this);
			components.Add(new Transform { gameObjectValue = this });
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is accepted here, while Unity rejects layers outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub. Unity throws when code sets a tag that is
		/// not defined in the project.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value; } }
		public bool CompareTag(string tag) => tagValue == tag;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool Live => !destroyed && !isAsset;

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			bool nowActive = activeInHierarchy;
			if (wasActive != nowActive && Live) Engine.ActivationChanged(this, nowActive);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in req.types)
					if (GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectValue = this;
			c.name = name;
			components.Add(c);
			if (!Engine.Building && Live && activeInHierarchy) Engine.WakeComponent(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.SelfAndDescendants()
			.Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>
		/// Only the whole name is matched here. Unity's GameObject.Find also takes a
		/// slash-separated path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		/// <summary>Calls the named method on every MonoBehaviour of this object, whatever its access.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				found |= Engine.Call(b, methodName, value, true);
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;
		public GameObject gameObject => gameObjectValue;
		public Transform transform => gameObjectValue.transform;
		public override string name { get { return gameObjectValue != null ? gameObjectValue.name : base.name; } set { if (gameObjectValue != null) gameObjectValue.name = value; else base.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		[NonSerialized] internal bool awoken, enabledCalled, started;
		internal bool enabledRaw { set { enabledValue = value; } }
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (gameObject != null && gameObject.Live && gameObject.activeInHierarchy && awoken)
				{
					if (value) Engine.EnableBehaviour(this);
					else Engine.DisableBehaviour(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.PendingInvoke> invokes = new List<Engine.PendingInvoke>();

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => invokes.Add(new Engine.PendingInvoke(methodName, Time.time + time, -1f));
		public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new Engine.PendingInvoke(methodName, Time.time + time, repeatRate));
		public void CancelInvoke() => invokes.Clear();
		public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
		public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);
		public bool IsInvoking() => invokes.Count > 0;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.ToList()) if (c.Runs(routine)) c.Stop(); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		/// <summary>
		/// Only direct children are searched, by exact name. Unity's Transform.Find also follows
		/// slash-separated paths to deeper descendants.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
		internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.SelectMany(c => c.SelfAndDescendants()));

		internal void SetParentRaw(Transform newParent) { parentValue = newParent; newParent.children.Add(this); }
		public void SetParent(Transform newParent) => SetParent(newParent, true);
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
				if (!newParent.gameObject.isAsset) gameObject.scene = newParent.gameObject.scene;
			}
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive && gameObject.Live) Engine.ActivationChanged(gameObject, nowActive);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value.Normalised(); } }
		public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);
		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { Quaternion v = value.Normalised(); localRotationValue = parentValue == null ? v : parentValue.rotation.Inverse() * v; }
		}
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = rotation.Inverse() * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}
		public void Translate(Vector3 translation) => position += rotation * translation;
	}
}
