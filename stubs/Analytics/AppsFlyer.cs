// Stand-in for the AppsFlyer SDK (analytics service): records each event in AppsFlyer.Events and writes it to the log.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<(string name, IDictionary<string, string> parameters)> Events = new List<(string, IDictionary<string, string>)>();
	static AppsFlyer() { EngineHost.OnReset += Events.Clear; }

	public static void setAppsFlyerKey(string key) { }
	public static void setAppID(string appleAppId) { }
	public static void init(string devKey) { }
	public static void loadConversionData(string callbackObject) { }
	public static void createValidateInAppListener(string callbackObject, string validateSuccess, string validateFailed) { }

	public static void trackEvent(string eventName, string eventValue) => trackRichEvent(eventName, new Dictionary<string, string> { { "value", eventValue } });
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add((eventName, eventValues));
		Debug.Log("AppsFlyer: " + eventName + " " + JsonConvert.SerializeObject(eventValues));
	}
}
