/*
 * Singleton that starts the cross-platform analytics client, sets Firebase session timing, and
 * forwards named events and transactions to that client.
 */
using SA.Android.App;
using SA.Android.Firebase.Messaging;
using SA.Android.Utilities;
using SA.CrossPlatform;
using SA.CrossPlatform.Analytics;
using SA.Foundation.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else
            Destroy(this.gameObject);
    }

    public void Init()
    {
        UM_AnalyticsService.Client.Init();

        // The session settings are assigned after the client's Init call and go into the shared
        // UM_Settings asset.
        SA_ScriptableSingleton<UM_Settings>.Instance.Analytics.FirebaseClient.MinimumSessionDuration = 10;
        SA_ScriptableSingleton<UM_Settings>.Instance.Analytics.FirebaseClient.SessionTimeoutDuration = 30;
    }

    public void SendEvent(string eventName)
    {
        UM_AnalyticsService.Client.Event(eventName);
    }

    public void SendTransectionEvent(string productId, float amount, string currency)
    {
        UM_AnalyticsService.Client.Transaction(productId, amount, currency);
    }
}
