// Stand-in for Unity Analytics (analytics service): records each event in Analytics.Events and writes it to the log.
using System.Collections.Generic;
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
			Debug.Log("Analytics: " + customEventName + " " + JsonConvert.SerializeObject(eventData));
		}

		public static void FlushEvents() { }
	}
}
