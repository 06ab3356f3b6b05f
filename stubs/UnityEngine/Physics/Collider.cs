// Stand-in for the Unity engine: colliders (world bounds from the transform and the collider's own shape).
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal int id;
		protected Collider() { Physics.Track(this); }
		public Rigidbody attachedRigidbody => gameObject ? GetComponentInParent<Rigidbody>() : null;
		public Bounds bounds => WorldBounds();
		internal abstract Bounds WorldBounds();
		internal bool Live => this && enabled && gameObject && gameObject.activeInHierarchy;

		protected Bounds Box(Vector3 center, Vector3 size)
		{
			var t = transform;
			Vector3 s = t.lossyScale, e = Vector3.Scale(size * 0.5f, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			Quaternion r = t.rotation;
			Vector3 ax = Abs(r * new Vector3(e.x, 0f, 0f)), ay = Abs(r * new Vector3(0f, e.y, 0f)), az = Abs(r * new Vector3(0f, 0f, e.z));
			return new Bounds(t.TransformPoint(center), (ax + ay + az) * 2f);
		}
		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		protected float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds WorldBounds() => Box(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds WorldBounds() { var b = Box(center, Vector3.zero); b.extents = Vector3.one * radius * MaxScale; return b; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Bounds WorldBounds()
		{
			Vector3 size = Vector3.one * radius * 2f;
			// Box then scales each axis alone; Unity scales a capsule's radius by the larger of
			// its two cross axes, so non-uniform scale gives other bounds.
			size[direction] = Math.Max(height, radius * 2f);
			return Box(center, size);
		}
	}
}
