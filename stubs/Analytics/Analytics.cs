// Stand-in for Unity Analytics (analytics service): records each event in Analytics.Events, writes it to the log and appends it as a line to analytics.log in the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<(string name, IDictionary<string, object> parameters)> Events = new List<(string, IDictionary<string, object>)>();
		static Analytics() { EngineHost.OnReset += Events.Clear; }

		public static void CustomEvent(string customEventName) => CustomEvent(customEventName, null);
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add((customEventName, eventData));
			Record("Analytics: " + customEventName + " " + JsonConvert.SerializeObject(eventData));
		}

		public static void FlushEvents() { }

		// The analytics stand-ins' record: the log, and one line in <persistentDataPath>/analytics.log.
		internal static void Record(string line)
		{
			Debug.Log(line);
			File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), line + "\n");
		}
	}
}
