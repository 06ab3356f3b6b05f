// Stand-in for the Unity engine: GameObject (components, activation, layer, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true, m_Asset;
		internal int m_Scene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { EngineHost.AddRoot(this); }
		internal GameObject(string name, bool asset)
		{
			m_Name = name;
			m_Asset = asset;
			m_Transform = new Transform();
			Attach(m_Transform);
		}

		public GameObject gameObject => this;
		public Transform transform => m_Transform;
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => !m_Asset && !m_Destroyed && ActiveChain;
		internal bool ActiveChain => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.ActiveChain);

		public void SetActive(bool value)
		{
			if (m_Active == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_Active = value;
			EngineHost.ActiveChanged(this, was);
		}

		internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => EngineHost.AddComponent(this, type, 0);

		public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_Transform.Walk(includeInactive).SelectMany(g => g.m_Components.OfType<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
				if (t.m_GameObject.ActiveChain) { var c = t.m_GameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}

		public static GameObject Find(string name)
		{
			foreach (var root in EngineHost.Roots.ToArray())
			{
				if (!root.activeInHierarchy) continue;
				if (name.Contains('/'))
				{
					var path = name.TrimStart('/');
					int i = path.IndexOf('/');
					var t = root.name == path.Substring(0, i) ? root.transform.Find(path.Substring(i + 1)) : null;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				else
					foreach (var g in root.transform.Walk(false)) if (g.m_Name == name) return g;
			}
			return null;
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		/// <summary>
		/// The options argument is never used, so a message with no receiver passes silently,
		/// unlike Unity, which logs an error under RequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			foreach (var c in m_Components.ToArray()) EngineHost.Send(c, methodName, value);
		}
	}
}
