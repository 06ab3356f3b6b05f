// Stand-in for the Unity engine: Rigidbody (force, gravity and drag integrated in Physics.Step), ForceMode, RigidbodyConstraints.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationZ = 64
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 accel;
		public Rigidbody() { Physics.Track(this); }

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>
		/// This stub sets the transform at once, while Unity applies MovePosition during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion r) => transform.rotation = r;
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => accel += mode == ForceMode.Acceleration ? force : force / mass;
	}
}
