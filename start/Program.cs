// The start: plays Unity's part. Loads the start scene, runs frames and reads typed lines from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	const float Step = 1f / 30;

	static int Main(string[] args)
	{
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BattleRoyale");
		// --data PATH picks the data folder. A trailing --data with no value is ignored, and the
		// last --data given wins.
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--data")
				data = args[i + 1];
		Directory.CreateDirectory(data);
		EngineHost.Reset(data);
		SceneManager.LoadScene("Start");
		EngineHost.Run(1f, Step);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped and do not advance a frame.
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			// Each command is echoed with "> ". Errors print as "! message" and do not stop the
			// loop.
			Console.WriteLine("> " + line);
			try
			{
				// The line is split into at most three words, so the third keeps its spaces. For
				// example, "drag btn 10 20 0.5" gives w[2] = "10 20 0.5".
				Do(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
			// Every command that is read, failed or not, is followed by one frame.
			EngineHost.Frame(Step);
		}
		return 0;
	}

	static void Do(string[] w)
	{
		switch (w[0])
		{
			case "wait": EngineHost.Run(Num(w[1]), Step); break;
			case "click": EngineHost.Click(Obj(w[1])); break;
			case "press": EngineHost.Press(Obj(w[1])); break;
			case "release": EngineHost.Release(Obj(w[1])); break;
			case "drag":
				var d = w[2].Split(' ');
				EngineHost.Drag(Obj(w[1]), new Vector2(Num(d[0]), Num(d[1])), d.Length > 2 ? Num(d[2]) : 0f);
				break;
			case "toggle": EngineHost.SetToggle(Obj(w[1]), w[2] == "on" || w[2] == "true"); break;
			case "slider": EngineHost.SetSlider(Obj(w[1]), Num(w[2])); break;
			case "text": EngineHost.SetText(Obj(w[1]), w.Length > 2 ? w[2] : ""); break;
			case "screen": Console.Write(EngineHost.Screen()); break;
			default: Console.WriteLine("! commands: wait S | click NAME | press NAME | release NAME | drag NAME DX DY [SECONDS] | toggle NAME on|off | slider NAME V | text NAME TEXT | screen"); break;
		}
	}

	static float Num(string s)
	{
		// Numbers are parsed with the invariant culture, so "0.5" parses the same on any locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static GameObject Obj(string name)
	{
		var go = EngineHost.Find(name);
		if (go == null)
			throw new ArgumentException("no active object named " + name);
		return go;
	}
}
