// Stand-in for Unity's physics (Unity engine core): Rigidbody2D, the colliders (Collider2D, CircleCollider2D,
// EdgeCollider2D, PolygonCollider2D, Collider, BoxCollider, MeshCollider), Collision2D, Physics, Physics2D, RaycastHit,
// RaycastHit2D. There is no physics engine: a body moves by its velocity and turns by its angular velocity (degrees
// a second about z) each fixed step (no gravity, no contacts), collisions are never reported by the engine, and a
// query hits nothing unless code has set its hook (the stand-in's own addition, cleared at PlayerLoopHost.Reset).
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
				body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
				if (body.angularVelocity != 0f)
					body.transform.rotation = Quaternion.Euler(0f, 0f, body.angularVelocity * Time.fixedDeltaTime) * body.transform.rotation;
			}
		}
	}

	public partial class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public sealed partial class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
	}

	// A collider along a line of points.
	public sealed partial class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];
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
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	// A layout's box for the ray from the screen (the race pad's buttons).
	public sealed partial class BoxCollider : Collider
	{
	}

	public sealed partial class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	// What OnCollisionEnter2D/OnCollisionExit2D receive; only code that sends those messages makes one.
	public partial class Collision2D
	{
		public Collider2D collider { get; set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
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
		public delegate bool RaycastQuery(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo);

		// Stand-in hook: answers Raycast; unset, nothing is hit.
		public static RaycastQuery RaycastHook;

		static Physics() { PlayerLoopHost.OnReset += () => RaycastHook = null; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return RaycastHook != null && RaycastHook(origin, direction, maxDistance, layerMask, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
		}
	}

	public static partial class Physics2D
	{
		// Stand-in hooks: answer OverlapPoint (point, layer mask → collider or null) and Linecast (start, end,
		// layer mask → hits); unset, nothing is hit.
		public static Func<Vector2, int, Collider2D> OverlapPointHook;
		public static Func<Vector2, Vector2, int, RaycastHit2D[]> LinecastHook;

		static Physics2D()
		{
			PlayerLoopHost.OnReset += () =>
			{
				OverlapPointHook = null;
				LinecastHook = null;
			};
		}

		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, ~0); }

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return OverlapPointHook == null ? null : OverlapPointHook(point, layerMask);
		}

		// Fills results with the hits that fit and returns their count.
		public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
		{
			RaycastHit2D[] hits = LinecastHook == null ? null : LinecastHook(start, end, layerMask);
			if (hits == null)
				return 0;
			int count = Math.Min(hits.Length, results.Length);
			Array.Copy(hits, results, count);
			return count;
		}
	}
}
