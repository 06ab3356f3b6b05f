// Stand-in for the Unity engine: scenes (UnityEngine.SceneManagement), built from Resources/Scenes/<Name>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		internal int handle;
		public string name => SceneManager.s_Names.TryGetValue(handle, out var n) ? n : null;
		public GameObject[] GetRootGameObjects() { int h = handle; return EngineHost.Roots.Where(r => r.m_Scene == h).ToArray(); }
	}

	public static class SceneManager
	{
		internal const int dontDestroy = -1;
		internal static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
		internal static int s_Active;
		static int next;
		static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void Clear()
		{
			s_Names.Clear(); pending.Clear(); sceneLoaded = null;
			s_Active = next = 0;
			s_Names[next++] = "";
		}

		public static Scene GetActiveScene() => new Scene { handle = s_Active };
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => pending.Add((sceneName, mode));

		internal static void ApplyPending()
		{
			var list = pending.ToArray();
			pending.Clear();
			foreach (var (name, mode) in list)
			{
				var file = Path.Combine(EngineHost.ResourcesRoot, "Scenes", name + ".json");
				if (!File.Exists(file)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + file); continue; }
				foreach (var root in EngineHost.Roots.Where(r => r.m_Scene != dontDestroy).ToArray()) EngineHost.DestroyNow(root);
				foreach (var h in s_Names.Keys.ToArray()) s_Names.Remove(h);
				int handle = next++;
				s_Names[handle] = name;
				var builder = new TreeBuilder(false, true);
				foreach (JObject d in JObject.Parse(File.ReadAllText(file))["roots"] ?? new JArray()) builder.Node(d, null);
				builder.Finish();
				foreach (var root in builder.Roots) { root.m_Scene = handle; EngineHost.Roots.Add(root); }
				s_Active = handle;
				foreach (var root in builder.Roots) if (root.activeInHierarchy) EngineHost.Activate(root);
				foreach (var h in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
					try { ((Action<Scene, LoadSceneMode>)h)(new Scene { handle = handle }, mode); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
