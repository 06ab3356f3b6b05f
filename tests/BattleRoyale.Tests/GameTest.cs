using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BattleRoyale.Tests
{
	// Starts the game as the start program does: a fresh data folder, the start scene, frames.
	public abstract class GameTest : IDisposable
	{
		/// <summary>
		/// Unless one is passed in, each test gets its own empty folder under the temp folder,
		/// named from a GUID.
		/// </summary>
		protected readonly string DataPath;
		/// <summary>
		/// Static, so it collects error output from every test in the process. Boot sends
		/// Console.Error here.
		/// </summary>
		public static readonly StringWriter Log = new StringWriter();

		protected GameTest() : this(null) { }

		protected GameTest(string dataPath)
		{
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "br-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Boot();
		}

		// A new run of the program: the game's statics start empty again, as in a new process; random numbers repeat from run to run.
		protected void Boot()
		{
			// Clears private static fields so the next Start scene builds these objects again. If
			// a field is renamed, GetField gives null and this throws.
			Forget(typeof(Battle_Royale.Boot), "_starter");
			Forget(typeof(Battle_Royale.Settings), "instance");
			Forget(typeof(Battle_Royale.Purchaser), "m_StoreController");
			Console.SetError(Log);
			EngineHost.Reset(DataPath);
			// A fixed seed makes random numbers repeat from run to run.
			UnityEngine.Random.InitState(1);
			SceneManager.LoadScene("Start");
			Wait(3f);
		}

		static void Forget(Type type, string field) => type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

		protected static void Wait(float seconds) => EngineHost.Run(seconds);

		protected static GameObject Find(string name)
		{
			var go = EngineHost.Find(name);
			// On failure the message lists the whole screen, to show what was active instead.
			Assert.True(go != null, "no active object " + name + "\n" + EngineHost.Screen());
			return go;
		}

		protected static void Click(string name, float wait = 0.5f)
		{
			EngineHost.Click(Find(name));
			Wait(wait);
		}

		/// <summary>
		/// Unlike Find, a missing or inactive object gives false here instead of failing the test.
		/// </summary>
		protected static bool Shown(string name) => EngineHost.Find(name) != null;

		public void Dispose()
		{
			// Reset runs before the folder is deleted. A folder that can't be deleted
			// (IOException) is left behind rather than failing the test.
			EngineHost.Reset(DataPath);
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
