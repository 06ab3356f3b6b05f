// Stand-in for the Unity engine: Object (name, Instantiate, Destroy, Find, "destroyed equals null") and UnityException.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject?.m_Name : m_Name; }
			set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
		}

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
			if (an && bn) return true;
			if (an) return b.m_Destroyed;
			if (bn) return a.m_Destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		internal Object CloneRaw() => (Object)MemberwiseClone();
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)EngineHost.Clone(original, parent, worldPositionStays, null);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)EngineHost.Clone(original, null, true, t => t.SetPositionAndRotation(position, rotation));
		}

		public static void Destroy(Object obj, float t = 0f) { if (obj) EngineHost.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj) EngineHost.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// For an object inside a hierarchy this marks its whole root hierarchy, whereas Unity
			// logs a warning that DontDestroyOnLoad only works on root objects and leaves the
			// object in its scene.
			if (go) go.transform.root.gameObject.m_Scene = SceneManagement.SceneManager.dontDestroy;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var root in EngineHost.Roots.ToArray())
				foreach (var go in root.transform.Walk())
					if (go.activeInHierarchy)
					{
						if (type.IsInstanceOfType(go)) found.Add(go);
						foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) found.Add(c);
					}
			return found.ToArray();
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
