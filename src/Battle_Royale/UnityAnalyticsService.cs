/*
 * Sends game events to Unity Analytics as custom events, behind IAnalyticsService. A single string
 * parameter is sent under the key "param". A null or empty one sends the event with no data, and
 * the one-argument overload takes that empty path.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public class UnityAnalyticsService : BaseObj, IAnalyticsService
    {
        public void Event(string eventName)
        {
            Event(eventName, string.Empty);
        }

        public void Event(string eventName, string eventParam)
        {
            if (string.IsNullOrEmpty(eventParam))
                UnityEngine.Analytics.Analytics.CustomEvent(eventName);
            else
                UnityEngine.Analytics.Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "param", eventParam } });
        }

        public void Event(string eventName, Dictionary<string, object> parameters)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
        }

        public void Flush()
        {
            UnityEngine.Analytics.Analytics.FlushEvents();
        }
    }
}
