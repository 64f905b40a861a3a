// Stand-in for the Stan's Assets cross-platform plugin: analytics client and its settings.
using SA.CrossPlatform.Analytics;
using SA.Foundation.Patterns;
using UnityEngine;

namespace SA.CrossPlatform
{
    public class UM_Settings : SA_ScriptableSingleton<UM_Settings>
    {
        public UM_AnalyticsSettings Analytics = new UM_AnalyticsSettings();
    }
}

namespace SA.CrossPlatform.Analytics
{
    public class UM_AnalyticsSettings { public UM_FirebaseAnalyticsSettings FirebaseClient = new UM_FirebaseAnalyticsSettings(); }

    // Durations in seconds.
    public class UM_FirebaseAnalyticsSettings { public int MinimumSessionDuration = 10, SessionTimeoutDuration = 1800; }

    public class UM_AnalyticsClient
    {
        public void Init() => Debug.Log("Analytics initialized");
        /// <summary>
        /// Only logs, whereas the real client forwards events to the configured analytics services.
        /// </summary>
        public void Event(string eventName) => Debug.Log("Analytics event: " + eventName);
        public void Transaction(string productId, float amount, string currency) =>
            Debug.Log("Analytics transaction: " + productId + " " + amount + " " + currency);
    }

    public static class UM_AnalyticsService
    {
        public static UM_AnalyticsClient Client { get; } = new UM_AnalyticsClient();
    }
}
