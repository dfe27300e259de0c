// Stand-in for Unity's physics (Unity engine core): Rigidbody2D, the colliders (Collider2D, CircleCollider2D,
// BoxCollider2D, EdgeCollider2D, PolygonCollider2D, Collider, BoxCollider, MeshCollider), Collision2D, Physics,
// Physics2D, RaycastHit, RaycastHit2D. No engine is rebuilt, only what the game asks of one: no other force and no
// collision response. Each fixed step a body's velocity gains its gravity (Physics2D.gravity times its gravityScale
// times the step), then it moves by its velocity and turns by its angular velocity (degrees a second about z); then
// the enabled 2D colliders of active objects that overlap (each shape where its transform's position, rotation and
// scale and its offset put it) tell the scripts of both objects, and of their bodies' objects,
// once when the overlap starts and once when it ends or a collider goes (disabled, inactive, destroyed):
// OnTriggerEnter2D/OnTriggerExit2D with the other collider when either is a trigger, else
// OnCollisionEnter2D/OnCollisionExit2D with a Collision2D. As in the engine, two colliders touch only when one has a
// body (a Rigidbody2D on its object or above it) and they are not on the same one; every layer meets every layer.
// Physics.Raycast hits the 3D colliders in its layer mask (a mesh collider's triangles from their front, a box the
// ray does not start in), nearest first; Physics2D.OverlapPoint and LinecastNonAlloc answer from the 2D colliders in
// theirs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public sealed partial class Rigidbody2D : Component
	{
		static readonly List<Rigidbody2D> s_Moving = new List<Rigidbody2D>();

		static Rigidbody2D()
		{
			PlayerLoopHost.OnFixedUpdate += Step;
			PlayerLoopHost.OnReset += s_Moving.Clear;
		}

		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;

		// A force applied over one fixed step.
		public void AddForce(Vector2 force) { velocity += force * (Time.fixedDeltaTime / mass); }

		void OnEnable() { s_Moving.Add(this); }
		void OnDisable() { s_Moving.Remove(this); }

		static void Step()
		{
			foreach (Rigidbody2D body in s_Moving.ToArray())
			{
				if (!body)
					continue;
				body.velocity += Physics2D.gravity * (body.gravityScale * Time.fixedDeltaTime);
				body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
				if (body.angularVelocity != 0f)
					body.transform.rotation = Quaternion.Euler(0f, 0f, body.angularVelocity * Time.fixedDeltaTime) * body.transform.rotation;
			}
			Collider2D.ReportContacts();
		}
	}

	public abstract partial class Collider2D : Behaviour
	{
		// Two colliders that touch: as triggers or not, and the bodies they had then.
		sealed class Contact
		{
			internal bool trigger;
			internal Rigidbody2D firstBody, secondBody;
		}

		// The enabled colliders of active objects, and the pairs that touch (the lower instance id first).
		internal static readonly List<Collider2D> s_Live = new List<Collider2D>();
		static Dictionary<(Collider2D, Collider2D), Contact> s_Touching = new Dictionary<(Collider2D, Collider2D), Contact>();

		static Collider2D()
		{
			PlayerLoopHost.OnReset += () =>
			{
				s_Live.Clear();
				s_Touching.Clear();
			};
		}

		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		void OnEnable() { s_Live.Add(this); }
		void OnDisable() { s_Live.Remove(this); }

		// The shape in world space, or null when it has none.
		internal abstract Outline WorldOutline();

		// A point of the collider's space, moved by its offset, in world space.
		protected Vector2 World(Vector2 local)
		{
			return transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0f));
		}

		internal bool InMask(int layerMask) { return (layerMask & (1 << gameObject.layer)) != 0; }

		// After the bodies have moved: the overlaps that began and those that ended.
		internal static void ReportContacts()
		{
			Collider2D[] live = s_Live.ToArray();
			Outline[] outlines = new Outline[live.Length];
			Rigidbody2D[] bodies = new Rigidbody2D[live.Length];
			for (int i = 0; i < live.Length; i++)
			{
				outlines[i] = live[i].WorldOutline();
				bodies[i] = live[i].GetComponentInParent<Rigidbody2D>();
			}
			Dictionary<(Collider2D, Collider2D), Contact> now = new Dictionary<(Collider2D, Collider2D), Contact>();
			for (int i = 0; i < live.Length; i++)
			{
				if (bodies[i] == null || outlines[i] == null)
					continue;
				for (int j = 0; j < live.Length; j++)
				{
					// A pair of two bodies is met once, from the first of them.
					if (j == i || outlines[j] == null || ReferenceEquals(bodies[j], bodies[i]) || (bodies[j] != null && j < i) || !outlines[i].Overlaps(outlines[j]))
						continue;
					bool ordered = live[i].GetInstanceID() < live[j].GetInstanceID();
					now[ordered ? (live[i], live[j]) : (live[j], live[i])] = new Contact
					{
						trigger = live[i].isTrigger || live[j].isTrigger,
						firstBody = ordered ? bodies[i] : bodies[j],
						secondBody = ordered ? bodies[j] : bodies[i],
					};
				}
			}
			Dictionary<(Collider2D, Collider2D), Contact> before = s_Touching;
			s_Touching = new Dictionary<(Collider2D, Collider2D), Contact>();
			foreach (KeyValuePair<(Collider2D, Collider2D), Contact> pair in before)
			{
				if (now.ContainsKey(pair.Key))
					s_Touching[pair.Key] = pair.Value;
				else
					Tell(pair.Key, pair.Value, "Exit2D");
			}
			foreach (KeyValuePair<(Collider2D, Collider2D), Contact> pair in now)
			{
				// One that an earlier message of this step put away no longer touches.
				if (before.ContainsKey(pair.Key) || !pair.Key.Item1.isActiveAndEnabled || !pair.Key.Item2.isActiveAndEnabled)
					continue;
				s_Touching[pair.Key] = pair.Value;
				Tell(pair.Key, pair.Value, "Enter2D");
			}
		}

		static void Tell((Collider2D, Collider2D) pair, Contact contact, string phase)
		{
			Tell(pair.Item1, contact.firstBody, pair.Item2, contact.secondBody, contact.trigger, phase);
			Tell(pair.Item2, contact.secondBody, pair.Item1, contact.firstBody, contact.trigger, phase);
		}

		// The message to the collider's object and to its body's object, about the other collider.
		static void Tell(Collider2D self, Rigidbody2D body, Collider2D other, Rigidbody2D otherBody, bool trigger, string phase)
		{
			object about = trigger ? (object)other : new Collision2D { collider = other, rigidbody = otherBody };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			GameObject own = self.gameObject;
			if (own)
				own.SendMessage(message, about, SendMessageOptions.DontRequireReceiver);
			if (body && body.gameObject != own)
				body.gameObject.SendMessage(message, about, SendMessageOptions.DontRequireReceiver);
		}
	}

	public sealed partial class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override Outline WorldOutline()
		{
			Vector3 scale = transform.lossyScale;
			return new Outline(radius * Mathf.Max(Math.Abs(scale.x), Math.Abs(scale.y)), false).Add(new[] { World(Vector2.zero) });
		}
	}

	// A rectangle of its size about its offset.
	public sealed partial class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		internal override Outline WorldOutline()
		{
			float x = size.x / 2f, y = size.y / 2f;
			return new Outline(0f, true).Add(new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) });
		}
	}

	// A collider along a line of points.
	public sealed partial class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		internal override Outline WorldOutline()
		{
			return points.Length == 0 ? null : new Outline(0f, false).Add(Array.ConvertAll(points, World));
		}
	}

	// A collider made of closed paths (the first the outline, the others holes).
	public sealed partial class PolygonCollider2D : Collider2D
	{
		readonly List<Vector2[]> m_Paths = new List<Vector2[]>();

		public int pathCount
		{
			get { return m_Paths.Count; }
			set
			{
				while (m_Paths.Count < value)
					m_Paths.Add(new Vector2[0]);
				if (m_Paths.Count > value)
					m_Paths.RemoveRange(value, m_Paths.Count - value);
			}
		}

		public void SetPath(int index, Vector2[] points) { m_Paths[index] = (Vector2[])points.Clone(); }

		internal override Outline WorldOutline()
		{
			Outline outline = new Outline(0f, true);
			foreach (Vector2[] path in m_Paths)
				outline.Add(Array.ConvertAll(path, World));
			return outline.IsEmpty ? null : outline;
		}
	}

	// A 2D collider's shape in world space: segments (a circle's is one point), a radius around them, whether its paths
	// close an area (a box, a polygon: the even-odd rule over all its paths leaves its holes out), and its bounds.
	internal sealed class Outline
	{
		readonly List<Vector2> m_From = new List<Vector2>();
		readonly List<Vector2> m_To = new List<Vector2>();
		readonly float m_Radius;
		readonly bool m_Closed;
		Vector2 m_Min = new Vector2(float.MaxValue, float.MaxValue);
		Vector2 m_Max = new Vector2(float.MinValue, float.MinValue);

		internal Outline(float radius, bool closed)
		{
			m_Radius = radius;
			m_Closed = closed;
		}

		internal bool IsEmpty { get { return m_From.Count == 0; } }

		// A path of points: its segments, back to its first point when closed; a lone point is a segment of its own.
		internal Outline Add(Vector2[] points)
		{
			for (int i = 0; i < points.Length; i++)
			{
				if (i + 1 < points.Length || points.Length == 1 || (m_Closed && points.Length > 2))
				{
					m_From.Add(points[i]);
					m_To.Add(points[(i + 1) % points.Length]);
				}
				m_Min = new Vector2(Mathf.Min(m_Min.x, points[i].x - m_Radius), Mathf.Min(m_Min.y, points[i].y - m_Radius));
				m_Max = new Vector2(Mathf.Max(m_Max.x, points[i].x + m_Radius), Mathf.Max(m_Max.y, points[i].y + m_Radius));
			}
			return this;
		}

		internal bool Overlaps(Outline other)
		{
			if (m_Max.x < other.m_Min.x || other.m_Max.x < m_Min.x || m_Max.y < other.m_Min.y || other.m_Max.y < m_Min.y)
				return false;
			float reach = m_Radius + other.m_Radius;
			for (int i = 0; i < m_From.Count; i++)
			{
				for (int j = 0; j < other.m_From.Count; j++)
				{
					if (SegmentDistance(m_From[i], m_To[i], other.m_From[j], other.m_To[j]) <= reach)
						return true;
				}
			}
			return (other.m_Closed && other.Contains(m_From[0])) || (m_Closed && Contains(other.m_From[0]));
		}

		internal bool Contains(Vector2 p)
		{
			bool inside = false;
			for (int i = 0; i < m_From.Count; i++)
			{
				Vector2 a = m_From[i], b = m_To[i];
				if (PointDistance(p, a, b) <= m_Radius)
					return true;
				if (m_Closed && (a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y))
					inside = !inside;
			}
			return inside;
		}

		// The share (0..1) of the line from a to b at which it first meets the shape, or -1 when it misses it.
		internal float Entry(Vector2 a, Vector2 b)
		{
			if (Contains(a))
				return 0f;
			float first = -1f;
			for (int i = 0; i < m_From.Count; i++)
			{
				float t = m_Radius > 0f ? CircleEntry(a, b, m_From[i]) : Crossing(a, b, m_From[i], m_To[i]);
				if (t >= 0f && (first < 0f || t < first))
					first = t;
			}
			return first;
		}

		float CircleEntry(Vector2 a, Vector2 b, Vector2 centre)
		{
			Vector2 d = b - a, f = a - centre;
			float dd = Dot(d, d), fd = Dot(f, d), discriminant = fd * fd - dd * (Dot(f, f) - m_Radius * m_Radius);
			if (dd == 0f || discriminant < 0f)
				return -1f;
			float t = (-fd - (float)Math.Sqrt(discriminant)) / dd;
			return t >= 0f && t <= 1f ? t : -1f;
		}

		static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		static float PointDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float length = Dot(ab, ab);
			float t = length == 0f ? 0f : Mathf.Clamp01(Dot(p - a, ab) / length);
			return (p - (a + ab * t)).magnitude;
		}

		static float SegmentDistance(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			if (Crossing(a, b, c, d) >= 0f)
				return 0f;
			return Mathf.Min(Mathf.Min(PointDistance(a, c, d), PointDistance(b, c, d)), Mathf.Min(PointDistance(c, a, b), PointDistance(d, a, b)));
		}

		// The share (0..1) along a-b at which it crosses c-d, or -1 when they do not cross.
		static float Crossing(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			Vector2 r = b - a, s = d - c;
			float denominator = Cross(r, s);
			if (denominator == 0f)
				return -1f;
			float t = Cross(c - a, s) / denominator, u = Cross(c - a, r) / denominator;
			return t >= 0f && t <= 1f && u >= 0f && u <= 1f ? t : -1f;
		}
	}

	public abstract partial class Collider : Component
	{
		// The colliders of active objects.
		internal static readonly List<Collider> s_Live = new List<Collider>();

		static Collider() { PlayerLoopHost.OnReset += s_Live.Clear; }

		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		void OnEnable() { s_Live.Add(this); }
		void OnDisable() { s_Live.Remove(this); }

		// How far along the ray (a unit direction) it meets the collider, or -1 when it misses.
		internal abstract float Hit(Vector3 origin, Vector3 direction);

		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	}

	// A box of its size about its center, in its object's space; the ray from the screen finds the race pad's buttons.
	public sealed partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The slabs of the box in its own space, where the ray keeps its parameter; a ray from inside misses it.
		internal override float Hit(Vector3 origin, Vector3 direction)
		{
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 d = transform.InverseTransformPoint(origin + direction) - center - o;
			float[] from = { o.x, o.y, o.z }, along = { d.x, d.y, d.z }, half = { size.x / 2f, size.y / 2f, size.z / 2f };
			float enter = float.MinValue, leave = float.MaxValue;
			for (int k = 0; k < 3; k++)
			{
				if (along[k] == 0f)
				{
					if (Math.Abs(from[k]) > half[k])
						return -1f;
					continue;
				}
				float t1 = (-half[k] - from[k]) / along[k], t2 = (half[k] - from[k]) / along[k];
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				leave = Mathf.Min(leave, Mathf.Max(t1, t2));
			}
			return enter <= leave && enter >= 0f ? enter : -1f;
		}
	}

	public sealed partial class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		// The nearest triangle the ray meets from its front (its corners clockwise as the ray sees them), in the mesh's
		// space, where the ray keeps its parameter.
		internal override float Hit(Vector3 origin, Vector3 direction)
		{
			if (sharedMesh == null)
				return -1f;
			Vector3[] vertices = sharedMesh.vertices;
			int[] triangles = sharedMesh.triangles;
			Vector3 end = transform.InverseTransformPoint(origin + direction);
			origin = transform.InverseTransformPoint(origin);
			direction = end - origin;
			float nearest = -1f;
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = vertices[triangles[i]], e1 = vertices[triangles[i + 1]] - a, e2 = vertices[triangles[i + 2]] - a;
				Vector3 p = Vector3.Cross(direction, e2);
				float determinant = Dot(e1, p);
				if (determinant <= 0f)
					continue;
				Vector3 s = origin - a;
				float u = Dot(s, p) / determinant;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Dot(direction, q) / determinant, t = Dot(e2, q) / determinant;
				if (u >= 0f && v >= 0f && u + v <= 1f && t >= 0f && (nearest < 0f || t < nearest))
					nearest = t;
			}
			return nearest;
		}
	}

	// What OnCollisionEnter2D/OnCollisionExit2D receive: the other collider and its body.
	public partial class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		// The other's body's object, or its collider's when it has none.
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider == null ? null : collider.gameObject; } }
	}

	public partial struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public partial struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static partial class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
		}

		// The nearest collider in the mask within the distance (triggers too, unless told to ignore them).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			hitInfo = default(RaycastHit);
			Vector3 unit = direction.normalized;
			foreach (Collider c in Collider.s_Live.ToArray())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
					continue;
				float t = c.Hit(origin, unit);
				if (t >= 0f && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
					hitInfo = new RaycastHit { collider = c, point = origin + unit * t, distance = t };
			}
			return hitInfo.collider != null;
		}
	}

	public static partial class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, ~0); }

		// A collider in the mask whose shape holds the point, or null.
		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			foreach (Collider2D c in Collider2D.s_Live.ToArray())
			{
				Outline outline = c.InMask(layerMask) ? c.WorldOutline() : null;
				if (outline != null && outline.Contains(point))
					return c;
			}
			return null;
		}

		// Fills results with the colliders in the mask that the line meets, nearest first, and returns their count.
		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
		{
			List<KeyValuePair<float, Collider2D>> hits = new List<KeyValuePair<float, Collider2D>>();
			foreach (Collider2D c in Collider2D.s_Live.ToArray())
			{
				Outline outline = c.InMask(layerMask) ? c.WorldOutline() : null;
				float t = outline == null ? -1f : outline.Entry(start, end);
				if (t >= 0f)
					hits.Add(new KeyValuePair<float, Collider2D>(t, c));
			}
			hits.Sort((a, b) => a.Key.CompareTo(b.Key));
			int count = Math.Min(hits.Count, results.Length);
			for (int i = 0; i < count; i++)
				results[i] = new RaycastHit2D { collider = hits[i].Value, point = start + (end - start) * hits[i].Key };
			return count;
		}
	}
}
