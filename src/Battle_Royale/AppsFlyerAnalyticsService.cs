/*
 * Analytics service that passes events to the AppsFlyer SDK. OnSpawn configures the SDK and
 * registers callbacks on a receiver object for conversion data and for in-app receipt validation.
 * The Event overloads forward names and parameters to the SDK's tracking calls, and Flush has no
 * work here.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public class AppsFlyerAnalyticsService : BaseObj, IAnalyticsService
    {
        protected override void OnSpawn()
        {
            AppsFlyer.setAppsFlyerKey("APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID("APP_ID_PLACEHOLDER");
            AppsFlyer.init("APPSFLYER_DEV_KEY");

            //for getting the app didReceiveConversionData
            AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
            //on this event the Receipt Validation will be available
            AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        }

        public void Event(string eventName)
        {
            Event(eventName, string.Empty);
        }

        public void Event(string eventName, string eventParam)
        {
            AppsFlyer.trackEvent(eventName, eventParam);
        }

        public void Event(string eventName, Dictionary<string, object> parameters)
        {
            var p = new Dictionary<string, string>();
            // The SDK's rich event takes string values, so each value is converted with ToString;
            // a null value throws here.
            foreach (var keyValuePair in parameters)
            {
                p.Add(keyValuePair.Key, keyValuePair.Value.ToString());
            }
            AppsFlyer.trackRichEvent(eventName, p);
        }

        public void Flush()
        {
        }
    }
}
