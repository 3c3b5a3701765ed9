// Stand-in for the OneSignal push SDK: the init builder keeps the received handler, tags sent and
// deleted are printed ("push tag: key=value", "push tag deleted: key"), and a stand-in-only Deliver
// plays the push server.
using System;
using System.Collections.Generic;

public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public enum LOG_LEVEL
    {
        NONE,
        ERROR,
        WARN,
        INFO,
        DEBUG
    }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    private static NotificationReceived receivedHandler;

    public static UnityBuilder StartInit(string appId, string googleProjectNumber = null)
    {
        return new UnityBuilder();
    }

    public static void SendTag(string key, string value)
    {
        Console.WriteLine("push tag: " + key + "=" + value);
    }

    public static void DeleteTag(string key)
    {
        Console.WriteLine("push tag deleted: " + key);
    }

    public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
    {
    }

    // Stand-in only: the push server delivers a notification to the received handler (if one is set).
    // The handler gets its own copy of additionalData.
    public static void Deliver(string title, string body, Dictionary<string, object> additionalData)
    {
        OSNotificationPayload payload = new OSNotificationPayload
        {
            title = title,
            body = body,
            additionalData = additionalData == null ? null : new Dictionary<string, object>(additionalData)
        };
        receivedHandler?.Invoke(new OSNotification { payload = payload });
    }

    // Stand-in only (tests): forgets the handler.
    public static void Reset()
    {
        receivedHandler = null;
    }

    public class UnityBuilder
    {
        public NotificationReceived notificationReceivedDelegate;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            notificationReceivedDelegate = inNotificationReceivedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            return this;
        }

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            return this;
        }

        // The received handler takes effect here.
        public void EndInit()
        {
            receivedHandler = notificationReceivedDelegate;
        }
    }
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotificationPayload
{
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}
