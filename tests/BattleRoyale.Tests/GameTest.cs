using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BattleRoyale.Tests
{
	// Starts the game as the start program does: a fresh data folder, the start scene, frames.
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataPath;
		public static readonly StringWriter Log = new StringWriter();

		protected GameTest() : this(null) { }

		protected GameTest(string dataPath)
		{
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "br-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Boot();
		}

		protected void Boot()
		{
			Console.SetError(Log);
			EngineHost.Reset(DataPath);
			SceneManager.LoadScene("Start");
			Wait(3f);
		}

		protected static void Wait(float seconds) => EngineHost.Run(seconds);

		protected static GameObject Find(string name)
		{
			var go = EngineHost.Find(name);
			Assert.True(go != null, "no active object " + name + "\n" + EngineHost.Screen());
			return go;
		}

		protected static void Click(string name, float wait = 0.5f)
		{
			EngineHost.Click(Find(name));
			Wait(wait);
		}

		protected static bool Shown(string name) => EngineHost.Find(name) != null;

		public void Dispose()
		{
			EngineHost.Reset(DataPath);
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
