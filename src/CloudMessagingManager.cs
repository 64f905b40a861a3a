/*
 * Singleton that initializes Firebase Cloud Messaging on Android, logs the registration token, and
 * subscribes a listener that logs every field of each received message. A message's notification
 * title and body are logged only when the message carries a Notification; the message is only
 * logged and not acted on.
 */
using SA.Android.Firebase.Messaging;
using SA.Android.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CloudMessagingManager : MonoBehaviour
{
    public static CloudMessagingManager Instance;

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

    private void Init()
    {
        // The callback receives the registration token when initialization completes and only logs
        // it.
        AN_FirebaseMessaging.Initialize((token) =>
        {
            AN_Logger.Log("FB Token: " + token);
        });


        AN_FirebaseMessaging.OnFbMessageReceived.AddListener((message) =>
        {
            AN_Logger.Log("msg.CollapseKey " + message.CollapseKey);
            AN_Logger.Log("msg.Error " + message.Error);
            AN_Logger.Log("msg.ErrorDescription " + message.ErrorDescription);
            AN_Logger.Log("msg.MessageId " + message.MessageId);
            AN_Logger.Log("msg.MessageType " + message.MessageType);
            AN_Logger.Log("msg.NotificationOpened " + message.NotificationOpened.ToString());
            AN_Logger.Log("msg.Priority " + message.Priority);
            AN_Logger.Log("msg.RawData " + message.RawData);
            AN_Logger.Log("msg.TO " + message.To);
            foreach (var el in message.Data)
            {
                AN_Logger.Log("data key: " + el.Key + " data value: " + el.Value);
            }
            AN_Logger.Log("msg.link " + message.Link);
            AN_Logger.Log("msg.TimeToLive " + message.TimeToLive);

            // Data-only messages have no Notification, so the handler stops here and logs no title
            // or body.
            if (message.Notification == null)
            {
                return;
            }

            AN_Logger.Log("msg.Notification.Title " + message.Notification.Title);
            AN_Logger.Log("msg.TitleLocalizationKey " + message.Notification.TitleLocalizationKey);
            AN_Logger.Log("msg.Body " + message.Notification.Body);
            Debug.Log(message.Notification.Body);
        });
    }
}
