// Stand-in for the Unity engine: Physics queries on collider bounds, the physics step (rigidbodies, trigger and collision messages), RaycastHit, Collision.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static bool hooked;

		static int ids;
		internal static void Track(Collider c) { Hook(); c.id = ++ids; colliders.Add(c); }
		internal static void Track(Rigidbody r) { Hook(); bodies.Add(r); }
		internal static void Hook()
		{
			if (hooked) return;
			hooked = true;
			EngineHost.PhysicsStep += Step;
			EngineHost.OnReset += () => { colliders.Clear(); bodies.Clear(); touching.Clear(); };
		}

		static bool Hits(Collider c, int mask, QueryTriggerInteraction q) =>
			c.Live && (mask & (1 << c.gameObject.layer)) != 0 &&
			(!c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

		// A cast ignores colliders that already hold its start, as Unity's do.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			var ray = new Ray(origin, direction);
			if (ray.direction == Vector3.zero) return false;
			foreach (var c in colliders.ToArray())
			{
				if (!Hits(c, layerMask, queryTriggerInteraction)) continue;
				// Casts test the collider's axis-aligned world bounds grown by the radius, so
				// rotated boxes, spheres and capsules are hit as their enclosing boxes and the
				// normal always lies along one world axis, unlike Unity's exact shapes.
				var b = c.bounds;
				b.extents += Vector3.one * radius;
				if (b.Contains(origin) || !b.IntersectRay(ray, out float d, out int axis) || d > maxDistance || d >= hitInfo.distance) continue;
				Vector3 n = Vector3.zero;
				n[axis] = ray.direction[axis] > 0f ? -1f : 1f;
				hitInfo = new RaycastHit { point = ray.GetPoint(d) - n * radius, normal = n, distance = d, collider = c };
			}
			if (hitInfo.collider) return true;
			hitInfo.distance = 0f;
			return false;
		}

		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 e = Abs(orientation * new Vector3(halfExtents.x, 0f, 0f)) + Abs(orientation * new Vector3(0f, halfExtents.y, 0f)) + Abs(orientation * new Vector3(0f, 0f, halfExtents.z));
			// The oriented box is widened to its world-aligned bounds and tested against collider
			// bounds, so it can report colliders that Unity's exact overlap test would leave out.
			var box = new Bounds(center, e * 2f);
			int n = 0;
			foreach (var c in colliders.ToArray())
				if (n < results.Length && Hits(c, mask, queryTriggerInteraction) && box.Intersects(c.bounds)) results[n++] = c;
			return n;
		}
		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

		static void Step(float dt)
		{
			colliders.RemoveAll(c => ReferenceEquals(c, null) || c.m_Destroyed);
			bodies.RemoveAll(r => ReferenceEquals(r, null) || r.m_Destroyed);
			var live = colliders.FindAll(c => c.Live);
			var owner = live.ConvertAll(c => c.attachedRigidbody);
			var solid = new List<Bounds>();
			var own = new Dictionary<Rigidbody, List<Collider>>();
			for (int i = 0; i < live.Count; i++)
				if (live[i].isTrigger) continue;
				else if (!owner[i]) solid.Add(live[i].bounds);
				else if (own.TryGetValue(owner[i], out var l)) l.Add(live[i]); else own[owner[i]] = new List<Collider> { live[i] };
			foreach (var rb in bodies.ToArray()) Move(rb, dt, own.TryGetValue(rb, out var l) ? l : null, solid);
			Contacts(live, owner);
		}

		static void Move(Rigidbody rb, float dt, List<Collider> own, List<Bounds> solid)
		{
			if (!rb.gameObject.activeInHierarchy || rb.isKinematic) { rb.accel = Vector3.zero; return; }
			// Bodies here only gain velocity from gravity and force, lose it through drag, and
			// come to rest on static solids below; they neither rotate nor push against each other
			// or walls, as Unity's solver would make them.
			Vector3 v = rb.velocity + (rb.accel + (rb.useGravity ? gravity : Vector3.zero)) * dt;
			v *= 1f / (1f + rb.drag * dt);
			var k = rb.constraints;
			if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			rb.accel = Vector3.zero;
			rb.velocity = v;
			var t = rb.transform;
			if (own == null) { t.position += v * dt; return; }
			float before = Union(own).min.y;
			t.position += v * dt;
			// Rest on the highest static solid whose top the body's bottom went through (or that holds the body's middle above it).
			Bounds mine = Union(own);
			float top = float.NegativeInfinity;
			foreach (var b in solid)
				if (b.max.y > top && b.max.y > mine.min.y && b.max.y <= Math.Max(before, mine.center.y) + 1E-3f
					&& b.min.x < mine.max.x && b.max.x > mine.min.x && b.min.z < mine.max.z && b.max.z > mine.min.z) top = b.max.y;
			if (top > float.NegativeInfinity) { t.position += new Vector3(0f, top - mine.min.y, 0f); if (v.y < 0f) rb.velocity = new Vector3(v.x, 0f, v.z); }
		}
		static Bounds Union(List<Collider> cs) { var u = cs[0].bounds; foreach (var c in cs) { var b = c.bounds; u.Encapsulate(b.min); u.Encapsulate(b.max); } return u; }

		static void Contacts(List<Collider> live, List<Rigidbody> owner)
		{
			var bounds = new Bounds[live.Count];
			var order = new int[live.Count];
			for (int i = 0; i < live.Count; i++) { bounds[i] = live[i].bounds; bounds[i].extents += Vector3.one * 0.01f; order[i] = i; } // Unity's contact offset
			Array.Sort(order, (a, b) => bounds[a].min.x.CompareTo(bounds[b].min.x));
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < order.Length; i++)
			{
				int a = order[i];
				for (int j = i + 1; j < order.Length && bounds[order[j]].min.x <= bounds[a].max.x; j++)
				{
					int b = order[j];
					Collider ca = live[a], cb = live[b];
					Rigidbody ra = owner[a], rb = owner[b];
					// As in Unity: a trigger pair needs a rigidbody, a collision pair a non-kinematic one; none within one body.
					if (ra == rb || !(ca.isTrigger || cb.isTrigger) && !Dynamic(ra) && !Dynamic(rb)) continue;
					if (ca.gameObject == cb.gameObject || !bounds[a].Intersects(bounds[b])) continue;
					var key = ca.id < cb.id ? (ca, cb) : (cb, ca);
					now.Add(key);
					if (!touching.Contains(key)) Send(key.Item1, key.Item2, true);
				}
			}
			foreach (var key in touching)
				if (!now.Contains(key) && key.Item1.Live && key.Item2.Live) Send(key.Item1, key.Item2, false);
			touching.Clear();
			touching.UnionWith(now);
		}
		static bool Dynamic(Rigidbody r) => r && !r.isKinematic;

		static void Send(Collider a, Collider b, bool enter)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			// Collision pairs get only OnCollisionEnter here; Unity also sends OnCollisionStay and
			// OnCollisionExit, and OnTriggerStay is never sent here either.
			if (!trigger && !enter) return;
			string msg = trigger ? (enter ? "OnTriggerEnter" : "OnTriggerExit") : "OnCollisionEnter";
			Deliver(a, b, msg, trigger);
			Deliver(b, a, msg, trigger);
		}
		static void Deliver(Collider self, Collider other, string msg, bool trigger)
		{
			object arg = other;
			if (!trigger) arg = new Collision { collider = other };
			Message(self.gameObject, msg, arg);
			var rb = self.attachedRigidbody;
			if (rb && rb.gameObject != self.gameObject) Message(rb.gameObject, msg, arg);
		}

		// Physics messages reach disabled scripts too, as in Unity.
		static void Message(GameObject go, string name, object arg)
		{
			foreach (var mb in go.GetComponents<MonoBehaviour>()) if (mb) EngineHost.Send(mb, name, arg);
		}
	}
}
