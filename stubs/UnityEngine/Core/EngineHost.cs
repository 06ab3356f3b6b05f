// Stand-in for the Unity engine: EngineHost, the stand-in's own host-side API (not Unity's) that drives frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static event Action OnReset;
		public static event Action<float> PhysicsStep;

		internal static readonly List<GameObject> Roots = new List<GameObject>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly List<Component> running = new List<Component>(), pendingStart = new List<Component>();
		static List<Action> later = new List<Action>();
		static readonly List<(double at, int frame, Action action, Object owner)> timed = new List<(double, int, Action, Object)>();
		static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
		static int tick;
		static bool inFrame;

		public static void Reset(string persistentDataPath)
		{
			foreach (var root in Roots.ToArray()) foreach (var g in root.transform.Walk()) Kill(g);
			Roots.Clear(); Coroutines.Clear(); running.Clear(); pendingStart.Clear(); later.Clear(); timed.Clear(); destroyQueue.Clear();
			Resources.Clear();
			SceneManagement.SceneManager.Clear();
			Time.Clear();
			Debug.unityLogger.logEnabled = true;
			Application.Clear();
			UnityEngine.Screen.Clear();
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Load();
			OnReset?.Invoke();
		}

		public static void Later(Action a) => later.Add(a);
		public static void After(float seconds, Action a) => After(seconds, a, null);
		internal static void After(float seconds, Action a, Object owner) => timed.Add((Time.s_Time + seconds, Time.frameCount, a, owner));

		public static void Run(float seconds, float deltaTime = 1f / 30)
		{
			double end = Time.s_Time + seconds - 1E-6;
			while (Time.s_Time < end) Frame(deltaTime);
		}

		public static void Frame(float deltaTime = 1f / 30)
		{
			if (inFrame) throw new InvalidOperationException("EngineHost.Frame called from inside a frame");
			inFrame = true;
			try
			{
				Time.Advance(deltaTime);
				var now = later; later = new List<Action>();
				foreach (var a in now) Guard(a);
				RunStarts();
				for (int n = 0; Time.s_Fixed + Time.fixedDeltaTime <= Time.s_Time + 1E-7; n++)
				{
					// After twenty fixed steps in one frame, any remaining backlog is dropped by
					// snapping the fixed clock to the frame time; Unity instead bounds catch-up
					// through Time.maximumDeltaTime.
					if (n == 20) { Time.s_Fixed = Time.s_Time; break; }
					Time.s_Fixed += Time.fixedDeltaTime;
					Time.s_InFixed = true;
					Tick("FixedUpdate");
					var step = PhysicsStep;
					if (step != null) Guard(() => step(Time.fixedDeltaTime));
					tick++;
					Resume(2);
					Time.s_InFixed = false;
				}
				RunStarts();
				Tick("Update");
				RunTimed();
				Resume(0);
				Tick("LateUpdate");
				tick++;
				Resume(1);
				SceneManagement.SceneManager.ApplyPending();
				RunDestroys();
			}
			finally { inFrame = false; Time.s_InFixed = false; }
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				var list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (var c in list)
				{
					if (c.m_Destroyed || c.m_Started || !c.m_Running) continue;
					c.m_Started = true;
					if (Send(c, "Start", null) is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				}
			}
		}

		static void Tick(string message)
		{
			foreach (var c in running.ToArray())
				if (c.m_Running && c.m_Started && Method(c.GetType(), message) != null) Send(c, message, null);
		}

		static void RunTimed()
		{
			var due = timed.Where(t => t.at <= Time.s_Time && t.frame < Time.frameCount).OrderBy(t => t.at).ToList();
			foreach (var t in due)
			{
				timed.Remove(t);
				if (ReferenceEquals(t.owner, null) || t.owner) Guard(t.action);
			}
		}

		static void RunDestroys()
		{
			foreach (var d in destroyQueue.Where(d => d.at <= Time.s_Time).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
		}

		internal static void DestroyLater(Object obj, float t) => destroyQueue.Add((obj, Time.s_Time + t));

		// Coroutines: phase 0 after Update (null, WaitForSeconds, nested), 1 end of frame, 2 after FixedUpdate.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Method = method };
			co.m_Stack.Push(routine);
			Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(Coroutine co) { co.m_Done = true; Coroutines.Remove(co); }

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				var top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var y = top.Current;
				if (y is System.Collections.IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				if (y is Coroutine c && c.m_Done) continue;
				co.m_Wait = y;
				co.m_Frame = Time.frameCount;
				co.m_Tick = tick;
				co.m_Until = y is WaitForSeconds w ? Time.s_Time + w.m_Seconds : 0;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			Stop(co);
			foreach (var w in Coroutines.Where(w => w.m_Wait == co).ToArray()) { w.m_Wait = null; Step(w); }
		}

		static void Resume(int phase)
		{
			foreach (var co in Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy) { Stop(co); continue; }
				var w = co.m_Wait;
				bool ready = phase == 1 ? w is WaitForEndOfFrame && co.m_Tick < tick
					: phase == 2 ? w is WaitForFixedUpdate && co.m_Tick < tick
					: w is WaitForSeconds ? co.m_Frame < Time.frameCount && Time.s_Time >= co.m_Until
					: w is Coroutine c ? c.m_Done
					: w is AsyncOperation op ? op.isDone
					: !(w is WaitForEndOfFrame || w is WaitForFixedUpdate) && co.m_Frame < Time.frameCount;
				if (ready) Step(co);
			}
		}
	}
}
