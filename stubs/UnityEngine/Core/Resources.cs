// Stand-in for the Unity engine: Resources (JSON prefabs and ScriptableObjects, TextAssets, blank art placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".tsv", ".bytes", ".json", ".csv", ".xml" };

		internal static void Clear() => cache.Clear();

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			var file = Path.Combine(EngineHost.ResourcesRoot, path);
			var name = Path.GetFileName(path);
			if (type != typeof(TextAsset) && File.Exists(file + ".json"))
			{
				if (!cache.TryGetValue(path + "|json", out var asset)) cache[path + "|json"] = asset = LoadJson(file + ".json", name, type);
				if (type.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type) as Object;
				return null;
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (var ext in textExtensions)
					if (File.Exists(file + ext))
					{
						if (!cache.TryGetValue(path + "|text", out var text)) cache[path + "|text"] = text = new TextAsset(File.ReadAllText(file + ext)) { name = name };
						return text;
					}
			// When no file matched, any other concrete asset type gets a blank instance, cached
			// per path and type; Unity's Resources.Load returns null when nothing is at the path.
			if (type != typeof(Object) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(GameObject) && type != typeof(TextAsset)
				&& !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var key = path + "|" + type.FullName;
				if (!cache.TryGetValue(key, out var art)) { cache[key] = art = (Object)Serial.Create(type); art.name = name; }
				return art;
			}
			return null;
		}

		static Object LoadJson(string file, string name, Type type)
		{
			var jo = JObject.Parse(File.ReadAllText(file));
			if (jo["$type"] != null || typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var t = jo["$type"] != null ? Serial.FindType((string)jo["$type"]) : type;
				if (t == null || t.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(t)) { Debug.LogError("Data: " + file + " names no ScriptableObject type"); return null; }
				var so = (ScriptableObject)Serial.Create(t);
				so.name = name;
				Serial.Apply(so, jo, null);
				EngineHost.Send(so, "Awake", null);
				EngineHost.Send(so, "OnEnable", null);
				return so;
			}
			var builder = new TreeBuilder(true, false);
			var root = builder.Node(jo, null);
			root.m_Name = name;
			builder.Finish();
			return root;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var dir = Path.Combine(EngineHost.ResourcesRoot, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Select(f => Path.GetRelativePath(EngineHost.ResourcesRoot, f).Replace('\\', '/'))
				.Select(f => f.Substring(0, f.Length - Path.GetExtension(f).Length)).Distinct().OrderBy(f => f, StringComparer.Ordinal)
				.Select(Load<T>).Where(a => a != null).ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var r = new ResourceRequest { m_Asset = Load<T>(path) };
			EngineHost.Later(r.Complete);
			return r;
		}

		/// <summary>
		/// The body is empty here, so the cached asset stays and a later Load returns the same
		/// instance; Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}
}
