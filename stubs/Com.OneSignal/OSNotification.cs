// Stand-in of Com.OneSignal written for this app's headless host.
using System.Collections.Generic;

namespace Com.OneSignal.Abstractions
{
    /// <summary>
    /// Models only the id, title, body and additional data; the OneSignal SDK's payload also
    /// carries sound, launchURL and more.
    /// </summary>
    public class OSNotificationPayload
    {
        public string notificationID { get; set; }

        public string title { get; set; }

        public string body { get; set; }

        public Dictionary<string, object> additionalData { get; set; }
    }

    public class OSNotification
    {
        public OSNotificationPayload payload { get; set; }

        public bool isAppInFocus { get; set; }

        public bool shown { get; set; }
    }

    public enum ActionType
    {
        Opened,
        ActionTaken
    }

    public class OSNotificationAction
    {
        public string actionID { get; set; }

        public ActionType type { get; set; }
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification { get; set; }

        public OSNotificationAction action { get; set; }
    }
}
