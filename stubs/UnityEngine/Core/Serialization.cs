// Stand-in for the Unity engine: serialized fields (JSON data, Instantiate copies, blank placeholders) and prefab/scene building.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class Serial
	{
		const int PlaceholderDepth = 3;
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static Dictionary<string, List<Type>> shortNames;
		static bool loadedAll;

		internal static object Create(Type t) =>
			t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// Serialized fields as Unity picks them: public or [SerializeField], not static/readonly/[NonSerialized].
		internal static FieldInfo[] Fields(Type type)
		{
			if (fields.TryGetValue(type, out var found)) return found;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(ValueType); t = t.BaseType)
				list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
			return fields[type] = list.ToArray();
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		/// <summary>
		/// Unity's serializer skips nested containers such as jagged arrays or lists of lists, but
		/// this check accepts them, so Instantiate copies them here.
		/// </summary>
		static bool Copyable(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsArray && t.GetArrayRank() == 1 && Copyable(t.GetElementType()) || IsList(t) && Copyable(t.GetGenericArguments()[0])
			|| t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(src.GetType()))
				if (Copyable(f.FieldType)) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList l && IsList(v.GetType()))
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (depth > 10 || !Copyable(v.GetType())) return v;
			// The copy takes the object's runtime type, which keeps a subclass stored in a
			// base-typed field; Unity's serializer, without SerializeReference, copies it as the
			// field's declared type.
			var c = Create(v.GetType());
			foreach (var f in Fields(v.GetType()))
				if (Copyable(f.FieldType)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
			return c;
		}

		static bool IsBaseObj(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.FullName == "Battle_Royale.BaseObj") return true;
			return false;
		}

		// Blank placeholder: a null GameObject/concrete Component field gets a child named after the field carrying it.
		internal static List<GameObject> FillPlaceholders(Component c, int depth)
		{
			var made = new List<GameObject>();
			if (depth >= PlaceholderDepth || c is Transform && c.GetType() == typeof(Transform)) return made;
			foreach (var f in Fields(c.GetType()))
			{
				var ft = f.FieldType;
				if (f.GetValue(c) == null && !typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Blank(ft, 0));
				if (ft != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !IsBaseObj(ft))) continue;
				if (f.GetValue(c) as Object) continue;
				// Unity would leave this field reading as null; here code that checks it finds a
				// live child object instead, with nested placeholders stopping at PlaceholderDepth
				// levels.
				var go = new GameObject(f.Name, c.m_GameObject.m_Asset);
				go.m_Transform.AttachRaw(c.transform);
				made.Add(go);
				if (ft == typeof(GameObject)) { f.SetValue(c, go); continue; }
				foreach (RequireComponent r in ft.GetCustomAttributes(typeof(RequireComponent), true))
					if (go.GetComponent(r.m_Type0) == null) FillPlaceholders(EngineHost.AttachNew(go, r.m_Type0), depth + 1);
				var comp = ft == typeof(Transform) ? go.m_Transform : EngineHost.AttachNew(go, ft);
				FillPlaceholders(comp, depth + 1);
				f.SetValue(c, comp);
			}
			return made;
		}

		// Unity never leaves a serialized string, list, array or [Serializable] class null.
		static object Blank(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			// Past depth 5, nested classes stay null, whereas Unity's serializer fills them up to
			// ten levels deep.
			if (depth > 5 || t.IsValueType || !Copyable(t)) return null;
			var o = Create(t);
			foreach (var f in Fields(t))
				if (f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(o, Blank(f.FieldType, depth + 1));
			return o;
		}

		internal static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = asm.GetType(name);
				if (t != null) return t;
			}
			if (shortNames == null || !loadedAll)
			{
				if (!loadedAll)
				{
					loadedAll = true;
					var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
					foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
						try { var an = AssemblyName.GetAssemblyName(dll); if (!loaded.Contains(an.Name) && !an.Name.StartsWith("System") && !an.Name.StartsWith("Microsoft")) Assembly.Load(an); }
						catch (Exception) { }
					shortNames = null;
				}
				shortNames = new Dictionary<string, List<Type>>();
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					var n = asm.GetName().Name;
					if (n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib" || n.StartsWith("Newtonsoft")) continue;
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
					foreach (var t in types)
					{
						if (!typeof(Object).IsAssignableFrom(t)) continue;
						if (!shortNames.TryGetValue(t.Name, out var l)) shortNames[t.Name] = l = new List<Type>();
						l.Add(t);
					}
				}
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					var t = asm.GetType(name);
					if (t != null) return t;
				}
			}
			if (shortNames.TryGetValue(name, out var list))
			{
				if (list.Count == 1) return list[0];
				Debug.LogError("Type name '" + name + "' is ambiguous: " + string.Join(", ", list.Select(t => t.FullName)));
			}
			return null;
		}

		// JSON field data onto an object (component, ScriptableObject, [Serializable] class or boxed struct).
		internal static void Apply(object target, JObject data, TreeBuilder ctx)
		{
			var type = target.GetType();
			foreach (var p in data.Properties())
			{
				if (p.Name == "$type") continue;
				var all = Fields(type);
				var f = all.FirstOrDefault(x => x.Name == p.Name) ?? all.FirstOrDefault(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
				if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, ctx, f.GetValue(target))); continue; }
				// Unity never serializes properties; here a key with no matching field falls back
				// to a public writable property and runs its setter.
				var props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
				var prop = props.FirstOrDefault(x => x.Name == p.Name) ?? props.FirstOrDefault(x => string.Equals(x.Name, p.Name, StringComparison.OrdinalIgnoreCase));
				if (prop != null && prop.CanWrite) { prop.SetValue(target, Convert(p.Value, prop.PropertyType, ctx, prop.CanRead ? prop.GetValue(target) : null)); continue; }
				// Unity silently drops serialized data that matches no field; here each such key
				// is logged as an error.
				Debug.LogError("Data: " + type.Name + " has no serialized field '" + p.Name + "'");
			}
		}

		internal static object Convert(JToken tok, Type t, TreeBuilder ctx, object existing = null)
		{
			try
			{
				if (tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
				if (typeof(Object).IsAssignableFrom(t)) return Ref(tok, t, ctx);
				if (t == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Formatting.None);
				if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
				if (t.IsPrimitive || t == typeof(decimal)) return tok.ToObject(t);
				if (t == typeof(Quaternion) && tok is JArray q && q.Count == 3) return Quaternion.Euler((float)q[0], (float)q[1], (float)q[2]);
				if (t.IsArray)
				{
					var et = t.GetElementType();
					var items = ((JArray)tok).Select(e => Convert(e, et, ctx)).ToArray();
					var arr = Array.CreateInstance(et, items.Length);
					for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
					return arr;
				}
				if (IsList(t))
				{
					var list = (IList)Activator.CreateInstance(t);
					foreach (var e in (JArray)tok) list.Add(Convert(e, t.GetGenericArguments()[0], ctx));
					return list;
				}
				if (tok is JArray ja && t.IsValueType)
				{
					var box = t == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : existing ?? Activator.CreateInstance(t);
					var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
					for (int i = 0; i < ja.Count && i < fs.Length; i++) fs[i].SetValue(box, Convert(ja[i], fs[i].FieldType, ctx));
					return box;
				}
				if (tok is JObject jo && !t.IsAbstract && !t.IsInterface)
				{
					var o = existing ?? Create(t);
					Apply(o, jo, ctx);
					return o;
				}
				if (tok is JValue && t.IsValueType)
				{
					var op = t.GetMethods(BindingFlags.Static | BindingFlags.Public)
						.FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsPrimitive);
					if (op != null) return op.Invoke(null, new[] { tok.ToObject(op.GetParameters()[0].ParameterType) });
				}
				return tok.ToObject(t);
			}
			catch (Exception e)
			{
				Debug.LogError("Data: can't read " + tok.ToString(Formatting.None) + " as " + t.Name + ": " + e.Message);
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
		}

		static object Ref(JToken tok, Type t, TreeBuilder ctx)
		{
			if (tok is JObject jo && jo["ref"] != null)
			{
				var go = ctx?.Find((string)jo["ref"]);
				if (go == null) { Debug.LogError("Data: ref '" + jo["ref"] + "' not found"); return null; }
				return t.IsInstanceOfType(go) ? go : go.GetComponent(t);
			}
			if (tok is JObject assetRef && assetRef["asset"] != null) return Resources.Load((string)assetRef["asset"], t);
			Debug.LogError("Data: " + tok.ToString(Formatting.None) + " is not a {\"ref\"} or {\"asset\"} for " + t.Name);
			return null;
		}
	}

	// Builds GameObject trees from object descriptions (a prefab template or a scene's roots).
	internal sealed class TreeBuilder
	{
		readonly bool asset, scene;
		readonly List<(object target, JObject data)> todo = new List<(object, JObject)>();
		internal readonly List<GameObject> Roots = new List<GameObject>();

		internal TreeBuilder(bool asset, bool scene) { this.asset = asset; this.scene = scene; }

		internal GameObject Find(string path)
		{
			if (Roots.Count == 0) return null;
			if (!scene) return path.Length == 0 ? Roots[0] : Roots[0].m_Transform.Find(path)?.m_GameObject;
			int i = path.IndexOf('/');
			var root = Roots.FirstOrDefault(r => r.m_Name == (i < 0 ? path : path.Substring(0, i)));
			return i < 0 || root == null ? root : root.m_Transform.Find(path.Substring(i + 1))?.m_GameObject;
		}

		internal GameObject Node(JObject d, Transform parent)
		{
			var go = new GameObject((string)d["name"] ?? "GameObject", asset);
			if (parent != null) go.m_Transform.AttachRaw(parent); else Roots.Add(go);
			if (d["active"] != null) go.m_Active = (bool)d["active"];
			if (d["layer"] != null) go.layer = d["layer"].Type == JTokenType.String ? LayerMask.NameToLayer((string)d["layer"]) : (int)d["layer"];
			var comps = new List<Component>();
			foreach (JObject c in d["components"] ?? new JArray())
			{
				var type = Serial.FindType((string)c["type"] ?? "");
				if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Data: unknown component type '" + c["type"] + "' on " + go.m_Name); continue; }
				var comp = EngineHost.AttachNew(go, type);
				comps.Add(comp);
				if (c["enabled"] != null && comp is Behaviour b) b.m_Enabled = (bool)c["enabled"];
				if (c["fields"] is JObject f) todo.Add((comp, f));
			}
			foreach (var comp in comps)
				foreach (RequireComponent r in comp.GetType().GetCustomAttributes(typeof(RequireComponent), true))
					if (go.GetComponent(r.m_Type0) == null) EngineHost.AttachNew(go, r.m_Type0);
			var tr = go.m_Transform;
			if (d["position"] != null) tr.m_LocalPosition = (Vector3)Serial.Convert(d["position"], typeof(Vector3), this);
			if (d["rotation"] != null) tr.m_LocalRotation = (Quaternion)Serial.Convert(d["rotation"], typeof(Quaternion), this);
			if (d["scale"] != null) tr.m_LocalScale = (Vector3)Serial.Convert(d["scale"], typeof(Vector3), this);
			foreach (JObject ch in d["children"] ?? new JArray()) Node(ch, go.m_Transform);
			return go;
		}

		internal void Finish()
		{
			foreach (var (target, data) in todo) Serial.Apply(target, data, this);
			foreach (var root in Roots)
				foreach (var g in root.m_Transform.Walk())
					foreach (var c in g.m_Components.ToArray()) Serial.FillPlaceholders(c, 0);
		}
	}
}
