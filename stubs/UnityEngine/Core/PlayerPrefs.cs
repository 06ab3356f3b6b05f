// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> data = new Dictionary<string, object>();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		internal static void Load()
		{
			data.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
				data[p.Name] = p.Value.Type == JTokenType.Integer ? (int)p.Value : p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
		}

		static void Write()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			var jo = new JObject();
			foreach (var kv in data) jo[kv.Key] = JToken.FromObject(kv.Value);
			File.WriteAllText(FilePath, jo.ToString());
		}

		public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		/// <summary>
		/// Each Set and DeleteAll rewrites the whole file at once, while Unity keeps changes in
		/// memory until PlayerPrefs.Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { data[key] = value; Write(); }
		public static void SetString(string key, string value) { data[key] = value; Write(); }
		public static bool HasKey(string key) => data.ContainsKey(key);
		public static void DeleteAll() { data.Clear(); Write(); }
	}
}
