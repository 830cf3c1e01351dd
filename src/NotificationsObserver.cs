/*
 * Turns JSON payloads from Android into Notification objects and raises onNotificationReceived
 * with them. The instance getter creates a persistent GameObject on first access. Awake keeps the
 * first registered instance and destroys later ones. onAndroidNotificationReceived parses the
 * payload, pulls out the string fields and hands them to alertListeners, which builds the
 * Notification.
 */
using System.Collections.Generic;
using System.Timers;
using MiniJSONs;
using UnityEngine;

public class NotificationsObserver : MonoBehaviour
{
    public delegate void NotificationHandler(Notification notification);

    public event NotificationHandler onNotificationReceived;

    private const string MESSAGE_DICT_KEY = "message";

    private const string SOUNDNAME_DICT_KEY = "soundName";

    private const string TITLE_DICT_KEY = "title";

    private const string TYPE_DICT_KEY = "type";

    private static NotificationsObserver _instance;

    private void alertListeners(string title, string message, string type, string soundName = "")
    {
        Notification notification = new Notification();
        notification.type = type;
        notification.message = message;

        // Copying the event to a local keeps the null check and the call on the same delegate;
        // with no subscribers nothing happens.
        NotificationHandler handler = this.onNotificationReceived;
        if (handler != null)
        {
            handler(notification);
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            LogError("There is more than one NotificationsObserver in the scene!", null);
            // The whole GameObject of the duplicate is destroyed, not just this component.
            Destroy(base.gameObject);
        }
    }

    public static void Log(string msg, Object context)
    {
        Debug.Log(msg, context);
    }

    public static void LogError(string msg, Object context)
    {
        Debug.LogError(msg, context);
    }

    public static void LogWarning(string msg, Object context)
    {
        Debug.LogWarning(msg, context);
    }

    private void onAndroidNotificationReceived(string payload)
    {
        // A payload that is not a JSON object casts to null and is ignored.
        Dictionary<string, object> dictionary = Json.Deserialize(payload) as Dictionary<string, object>;
        if (dictionary != null)
        {
            object value;
            // A missing key leaves value null, and a non-string value casts to null. For example,
            // {"title":"Hi","type":3} gives title "Hi", a null message and a null type.
            dictionary.TryGetValue(TITLE_DICT_KEY, out value);
            string title = value as string;
            dictionary.TryGetValue(MESSAGE_DICT_KEY, out value);
            string message = value as string;
            dictionary.TryGetValue(TYPE_DICT_KEY, out value);
            string type = value as string;
            this.alertListeners(title, message, type, string.Empty);
        }
    }

    private void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
        }
    }


    public static NotificationsObserver instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("NotificationsObserver");
                // AddComponent runs Awake at once on this new active object, which sets _instance
                // before the return.
                gameObject.AddComponent<NotificationsObserver>();
                DontDestroyOnLoad(gameObject);
            }
            return _instance;
        }
    }
}
