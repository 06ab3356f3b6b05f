// Stand-in for the Unity engine: NavMesh and NavMeshAgent (the agent walks straight toward its destination at its speed).
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
	public static class NavMesh
	{
		public static int pathfindingIterationsPerFrame = 100;
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		public Vector3 velocity { get; set; }
		public bool hasPath { get; private set; }
		/// <summary>
		/// Always false, as no path is computed: Step walks each agent straight at its destination,
		/// where Unity plans a route around obstacles.
		/// </summary>
		public bool pathPending => false;
		public bool isStopped { get => stopped; set { stopped = value; if (value) velocity = Vector3.zero; } }
		/// <summary>
		/// Only checks activation; there is no mesh to be placed on.
		/// </summary>
		public bool isOnNavMesh => isActiveAndEnabled;
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, dest) : 0f;
		Vector3 dest;
		bool stopped;

		static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
		static bool hooked;
		public NavMeshAgent()
		{
			agents.Add(this);
			if (hooked) return;
			hooked = true;
			EngineHost.PhysicsStep += Step;
			EngineHost.OnReset += agents.Clear;
		}

		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
			dest = target; hasPath = true;
			return true;
		}
		public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
		public bool Warp(Vector3 position) { transform.position = position; ResetPath(); return true; }

		static void Step(float dt)
		{
			agents.RemoveAll(a => ReferenceEquals(a, null) || a.m_Destroyed);
			foreach (var a in agents.ToArray())
			{
				if (!a.isActiveAndEnabled || !a.hasPath || a.stopped) { a.velocity = Vector3.zero; continue; }
				var t = a.transform;
				Vector3 to = a.dest - t.position;
				float d = to.magnitude;
				if (d <= Math.Max(a.stoppingDistance, 1E-3f)) { a.velocity = Vector3.zero; if (a.stoppingDistance <= 0f) a.hasPath = false; continue; }
				float step = Math.Min(a.speed * dt, d - a.stoppingDistance);
				a.velocity = to / d * a.speed;
				t.position += to / d * step;
				Vector3 flat = new Vector3(to.x, 0f, to.z);
				if (flat.sqrMagnitude > 1E-6f) t.rotation = Quaternion.LookRotation(flat);
			}
		}
	}
}
