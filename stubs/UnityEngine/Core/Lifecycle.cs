// Stand-in for the Unity engine: life cycle of objects (Awake/OnEnable/OnDisable/OnDestroy, messages, Instantiate, Destroy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

		static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return methods[(type, name)] = list.ToArray();
		}
		static MethodInfo Method(Type type, string name) => Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == 0);

		// Calls a message method (private too) by name; with a value, a one-parameter overload that takes it is preferred.
		internal static object Send(Object target, string name, object value, bool logMissing = false)
		{
			var all = Methods(target.GetType(), name);
			MethodInfo m = null;
			if (value != null) m = all.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			m ??= all.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null && value == null) m = all.FirstOrDefault(x => x.GetParameters().Length == 1 && !x.GetParameters()[0].ParameterType.IsValueType);
			if (m == null)
			{
				if (logMissing) Debug.LogError("Method " + target.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		internal static void AddRoot(GameObject go)
		{
			if (go.m_Asset) return;
			go.m_Scene = SceneManagement.SceneManager.s_Active;
			Roots.Add(go);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was && !now) foreach (var g in go.transform.Walk()) foreach (var c in g.m_Components.ToArray()) Disable(c, true);
			if (!was && now) Activate(go);
		}

		internal static void Activate(GameObject go)
		{
			foreach (var g in go.transform.Walk())
				foreach (var c in g.m_Components.ToArray())
				{
					if (!g.activeInHierarchy) break;
					Enable(c);
				}
		}

		static void Enable(Component c)
		{
			if (c.m_Destroyed || c is Transform) return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Send(c, "Awake", null);
				if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
			}
			if (c.m_Running || !c.IsEnabled) return;
			c.m_Running = true;
			running.Add(c);
			if (!c.m_Started) pendingStart.Add(c);
			Send(c, "OnEnable", null);
		}

		static void Disable(Component c, bool objectOff)
		{
			if (objectOff && c is MonoBehaviour mb) mb.StopAllCoroutines();
			if (!c.m_Running) return;
			c.m_Running = false;
			running.Remove(c);
			Send(c, "OnDisable", null);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled) Enable(b); else Disable(b, false);
		}

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0, depth);
			var c = AttachNew(go, type);
			// Unity's AddComponent leaves unassigned object-reference fields empty; here they are
			// filled with new placeholder child objects, and those children are activated before
			// the added component.
			var made = Serial.FillPlaceholders(c, depth);
			if (go.activeInHierarchy)
			{
				foreach (var child in made) Activate(child);
				Enable(c);
			}
			return c;
		}

		internal static Component AttachNew(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(go, type);
			var c = (Component)Serial.Create(type);
			go.Attach(c);
			return c;
		}

		// A GameObject has one Transform; adding a Transform subtype (RectTransform) replaces it, as Unity does.
		internal static Transform ReplaceTransform(GameObject go, Type type)
		{
			var old = go.m_Transform;
			if (old.GetType() == type) return old;
			var t = (Transform)Serial.Create(type);
			t.m_GameObject = go;
			t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			foreach (var ch in old.m_Children) { ch.m_Parent = t; t.m_Children.Add(ch); }
			go.m_Components[go.m_Components.IndexOf(old)] = t;
			go.m_Transform = t;
			old.m_Destroyed = true;
			return t;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				var all = go.transform.Walk();
				foreach (var g in all) foreach (var c in g.m_Components.ToArray()) Disable(c, true);
				foreach (var g in all) foreach (var c in g.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy", null);
				go.transform.Detach();
				foreach (var g in all) Kill(g);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				Disable(c, true);
				if (c.m_Awoken) Send(c, "OnDestroy", null);
				c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}

		static void Kill(GameObject g)
		{
			g.m_Destroyed = true;
			foreach (var c in g.m_Components) { c.m_Destroyed = true; c.m_Running = false; running.Remove(c); }
		}

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = original is ScriptableObject ? (Object)Serial.Create(original.GetType()) : original.CloneRaw();
				if (original is ScriptableObject) Serial.CopyFields(original, copy, null);
				copy.m_Destroyed = false;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var clone = CloneNode(srcGo, map);
			clone.m_Name = srcGo.m_Name + "(Clone)";
			foreach (var pair in map) if (pair.Key is Component) Serial.CopyFields(pair.Key, pair.Value, map);
			foreach (var g in clone.transform.Walk()) foreach (var c in g.m_Components.ToArray()) Serial.FillPlaceholders(c, 0);
			var src = srcGo.transform;
			var t = clone.transform;
			Vector3 wp = src.position, ws = src.lossyScale;
			Quaternion wr = src.rotation;
			if (parent != null) t.AttachRaw(parent); else AddRoot(clone);
			if (parent == null || worldPositionStays)
			{
				t.position = wp; t.rotation = wr;
				var ps = parent == null ? Vector3.one : parent.lossyScale;
				t.m_LocalScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
			}
			place?.Invoke(t);
			if (clone.activeInHierarchy) Activate(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_Name, false) { m_Active = src.m_Active, layer = src.layer, isStatic = src.isStatic };
			map[src] = go;
			var t = ReplaceTransform(go, src.m_Transform.GetType());
			t.m_LocalPosition = src.m_Transform.m_LocalPosition; t.m_LocalRotation = src.m_Transform.m_LocalRotation; t.m_LocalScale = src.m_Transform.m_LocalScale;
			map[src.m_Transform] = t;
			foreach (var c in src.m_Components)
			{
				if (c is Transform) continue;
				var n = AttachNew(go, c.GetType());
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				map[c] = n;
			}
			foreach (var ch in src.m_Transform.m_Children) CloneNode(ch.m_GameObject, map).m_Transform.AttachRaw(t);
			return go;
		}
	}
}
