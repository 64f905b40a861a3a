// Stand-in for the Stan's Assets Android plugin: Firebase push messages and its logger.
using System;
using System.Collections.Generic;
using SA.Android.Utilities;
using SA.Foundation.Templates;

namespace SA.Android.App
{
    // Nothing from here is called; the game only imports the namespace.
    static class AN_App { }
}

namespace SA.Android.Utilities
{
    public static class AN_Logger
    {
        public static void Log(string message) => UnityEngine.Debug.Log(message);
    }
}

namespace SA.Android.Firebase.Messaging
{
    public class AN_RemoteMessage
    {
        public string CollapseKey, Error, ErrorDescription, MessageId, MessageType, RawData, To, Link;
        public bool NotificationOpened;
        public int Priority, TimeToLive;
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        public AN_Notification Notification;

        public class AN_Notification { public string Title, TitleLocalizationKey, Body; }
    }

    public static class AN_FirebaseMessaging
    {
        static readonly string s_token = Guid.NewGuid().ToString("N");

        // The host delivers a push message with OnFbMessageReceived.Invoke(message).
        public static SA_Event<AN_RemoteMessage> OnFbMessageReceived { get; } = new SA_Event<AN_RemoteMessage>();

        public static void Initialize(Action<string> callback)
        {
            AN_Logger.Log("Firebase messaging initialized");
            callback?.Invoke(s_token);
        }
    }
}
