// Stand-in for the AppsFlyer SDK (analytics service): records each event in AppsFlyer.Events and each user property (customer id, additional data); writes them to the log and to analytics.log in the data folder.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<(string name, IDictionary<string, string> parameters)> Events = new List<(string, IDictionary<string, string>)>();
	static readonly Dictionary<string, string> userProperties = new Dictionary<string, string>();
	static AppsFlyer() { EngineHost.OnReset += Events.Clear; EngineHost.OnReset += userProperties.Clear; }

	public static void setAppsFlyerKey(string key) { }
	public static void setAppID(string appleAppId) { }
	public static void init(string devKey) { }
	public static void loadConversionData(string callbackObject) { }
	public static void createValidateInAppListener(string callbackObject, string validateSuccess, string validateFailed) { }

	public static void trackEvent(string eventName, string eventValue) => trackRichEvent(eventName, new Dictionary<string, string> { { "value", eventValue } });
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add((eventName, eventValues));
		UnityEngine.Analytics.Analytics.Record("AppsFlyer: " + eventName + " " + JsonConvert.SerializeObject(eventValues));
	}

	public static void setCustomerUserID(string id) => SetUserProperty("customer_user_id", id);

	// The user's additional data, sent whole each time: a property that is new or changed is recorded.
	public static void setAdditionalData(Dictionary<string, string> extraData)
	{
		foreach (var p in extraData)
			if (!userProperties.TryGetValue(p.Key, out var old) || old != p.Value)
				SetUserProperty(p.Key, p.Value);
	}

	static void SetUserProperty(string name, string value)
	{
		userProperties[name] = value;
		UnityEngine.Analytics.Analytics.Record("AppsFlyer: user " + name + " = " + value);
	}
}
