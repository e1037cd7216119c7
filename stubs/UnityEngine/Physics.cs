// Stand-in for the Unity engine's 2D physics and camera: box and circle colliders placed by
// their transforms, point raycasts with layer masks, trigger-enter messages (with Unity's
// Rigidbody2D rule) and an orthographic Camera that maps screen points to the world.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
		internal Vector2 Center => transform.TransformPoint(offset);
		internal virtual Rect WorldBounds => new Rect(Center.x, Center.y, 0, 0);
		internal virtual bool Contains(Vector2 p) => false;
		internal bool Live => enabled && !destroyed && gameObject.Live && gameObject.activeInHierarchy;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		/// <summary>
		/// The transform's rotation is ignored and the box stays axis-aligned in world space. Unity
		/// rotates a BoxCollider2D with its transform.
		/// </summary>
		internal override Rect WorldBounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float w = System.Math.Abs(size.x * s.x), h = System.Math.Abs(size.y * s.y);
				Vector2 c = Center;
				return new Rect(c.x - w / 2, c.y - h / 2, w, h);
			}
		}
		internal override bool Contains(Vector2 p) { Rect r = WorldBounds; return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y)); } }
		internal override Rect WorldBounds { get { float r = WorldRadius; Vector2 c = Center; return new Rect(c.x - r, c.y - r, 2 * r, 2 * r); } }
		internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		public int value;
		internal static void Reset() { for (int i = 0; i < 32; i++) names[i] = null; names[0] = "Default"; }
		static LayerMask() { Reset(); }
		/// <summary>Names a layer, as the project's settings do.</summary>
		public static void SetLayerName(int layer, string name) => names[layer] = name;
		public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();
		internal static void Reset() => touching.Clear();

		static List<Collider2D> LiveColliders() => Engine.LiveObjects().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

		/// <summary>A point cast (direction zero): the collider under the point nearest the camera.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			// Direction and distance are ignored, so only colliders that contain origin are hit.
			// Unity traces a ray along direction.
			var hit = LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(origin))
				.OrderBy(c => c.transform.position.z).FirstOrDefault();
			return new RaycastHit2D { collider = hit, point = origin };
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb)
				return (ca.Center - cb.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
			if (a is BoxCollider2D && b is CircleCollider2D) return Overlap(b, a);
			Rect rb = b.WorldBounds;
			if (a is CircleCollider2D c)
			{
				Vector2 p = c.Center;
				float nx = Mathf.Clamp(p.x, rb.xMin, rb.xMax), ny = Mathf.Clamp(p.y, rb.yMin, rb.yMax);
				return (new Vector2(nx, ny) - p).magnitude <= c.WorldRadius;
			}
			Rect ra = a.WorldBounds;
			return ra.xMin <= rb.xMax && rb.xMin <= ra.xMax && ra.yMin <= rb.yMax && rb.yMin <= ra.yMax;
		}

		/// <summary>One fixed step: trigger-enter messages for pairs that begin to overlap.</summary>
		internal static void Simulate()
		{
			var cols = LiveColliders();
			var now = new HashSet<(int, int)>();
			var enters = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					// Any overlapping pair with a trigger counts here, even when neither object
					// has a Rigidbody2D. Unity sends trigger messages only when at least one of
					// the two has one, and it also sends stay and exit messages, which this stub
					// never produces.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					if (!Overlap(a, b)) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					var key = ia < ib ? (ia, ib) : (ib, ia);
					now.Add(key);
					if (!touching.Contains(key)) enters.Add((a, b));
				}
			touching = now;
			foreach (var (a, b) in enters)
			{
				if (!a.Live || !b.Live) continue;
				Send(a, b);
				if (!a.Live || !b.Live) continue;
				Send(b, a);
			}
		}

		static void Send(Collider2D receiver, Collider2D other)
		{
			GameObject own = receiver.gameObject;
			Deliver(own, other);
			Rigidbody2D body = receiver.attachedRigidbody;
			if (body != null && body.gameObject != own) Deliver(body.gameObject, other);
		}

		static void Deliver(GameObject go, Collider2D other)
		{
			foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
				if (!b.destroyed && b.enabled && go.activeInHierarchy) Engine.Call(b, "OnTriggerEnter2D", other, true);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main => Engine.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		Rect PixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public float aspect { get { Rect p = PixelRect; return p.height > 0 ? p.width / p.height : 1f; } }

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Rect p = PixelRect;
			// Camera rotation is not taken into account here. The mapping assumes an orthographic
			// camera looking along +z, which is where it agrees with Unity.
			float nx = (screen.x - p.x) / p.width * 2f - 1f, ny = (screen.y - p.y) / p.height * 2f - 1f;
			Vector3 c = transform.position;
			return new Vector3(c.x + nx * orthographicSize * aspect, c.y + ny * orthographicSize, c.z + screen.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Rect p = PixelRect;
			Vector3 c = transform.position;
			float nx = (world.x - c.x) / (orthographicSize * aspect), ny = (world.y - c.y) / orthographicSize;
			return new Vector3(p.x + (nx + 1f) / 2f * p.width, p.y + (ny + 1f) / 2f * p.height, world.z - c.z);
		}
	}
}
