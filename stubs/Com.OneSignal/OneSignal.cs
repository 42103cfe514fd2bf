// Stand-in of Com.OneSignal written for this app's headless host.
// The app starts it (StartInit ... EndInit, IdsAvailable); the host's push command and the tests
// deliver notifications with Deliver (received) and Open (tapped).
using System;
using System.Collections.Generic;
using System.IO;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignal
    {
        readonly object gate = new object();
        Action<OSNotification> received;
        Action<OSNotificationOpenedResult> opened;
        OSNotificationOpenedResult pendingOpen;
        string unsavedPlayerId;

        OneSignal()
        {
        }

        public static OneSignal Current { get; } = new OneSignal();

        /// <summary>Where the player id is kept (one per folder). The host sets it to its data folder. Null: one id for this process, kept nowhere.</summary>
        public static string DataDirectory { get; set; }

        public string AppId { get; private set; }

        public bool IsStarted { get; private set; }

        public Builder StartInit(string appId) => new Builder(this, appId);

        /// <summary>Calls back at once with this data folder's player id and a push token.</summary>
        public void IdsAvailable(Action<string, string> idsAvailable)
        {
            var folder = DataDirectory;
            string playerId;
            lock (gate)
            {
                var file = folder == null ? null : Path.Combine(folder, "onesignal-player-id.txt");
                if (file == null)
                {
                    playerId = unsavedPlayerId ??= Guid.NewGuid().ToString();
                }
                else if (File.Exists(file))
                {
                    playerId = File.ReadAllText(file).Trim();
                }
                else
                {
                    playerId = Guid.NewGuid().ToString();
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(file, playerId);
                }
            }
            idsAvailable?.Invoke(playerId, "push-token-" + playerId);
        }

        /// <summary>A notification arrives while the app runs: raises the received handler.</summary>
        public OSNotification Deliver(string title, string body, Dictionary<string, object> additionalData)
        {
            var notification = Make(title, body, additionalData, true);
            Action<OSNotification> handler;
            lock (gate)
                handler = received;
            handler?.Invoke(notification);
            return notification;
        }

        /// <summary>The user taps a notification: raises the opened handler, or keeps it until EndInit when the app has not started push yet.</summary>
        public OSNotificationOpenedResult Open(Dictionary<string, object> additionalData, string title = null, string body = null)
        {
            var result = new OSNotificationOpenedResult
            {
                notification = Make(title, body, additionalData, false),
                action = new OSNotificationAction { type = ActionType.Opened }
            };
            Action<OSNotificationOpenedResult> handler;
            lock (gate)
            {
                handler = IsStarted ? opened : null;
                if (!IsStarted)
                    pendingOpen = result;
            }
            handler?.Invoke(result);
            return result;
        }

        /// <summary>Forgets the app's start and handlers (for a fresh app in the same process).</summary>
        public void Reset()
        {
            lock (gate)
            {
                AppId = null;
                IsStarted = false;
                received = null;
                opened = null;
                pendingOpen = null;
            }
        }

        static OSNotification Make(string title, string body, Dictionary<string, object> additionalData, bool inFocus)
            => new OSNotification
            {
                isAppInFocus = inFocus,
                shown = !inFocus,
                payload = new OSNotificationPayload
                {
                    notificationID = Guid.NewGuid().ToString(),
                    title = title,
                    body = body,
                    additionalData = additionalData ?? new Dictionary<string, object>()
                }
            };

        void Start(string appId, Action<OSNotification> onReceived, Action<OSNotificationOpenedResult> onOpened)
        {
            OSNotificationOpenedResult pending;
            lock (gate)
            {
                AppId = appId;
                received = onReceived;
                opened = onOpened;
                IsStarted = true;
                pending = pendingOpen;
                pendingOpen = null;
            }
            if (pending != null)
                onOpened?.Invoke(pending);
        }

        public class Builder
        {
            readonly OneSignal owner;
            readonly string appId;
            Action<OSNotification> received;
            Action<OSNotificationOpenedResult> opened;

            internal Builder(OneSignal owner, string appId)
            {
                this.owner = owner;
                this.appId = appId;
            }

            public Builder HandleNotificationReceived(Action<OSNotification> handler)
            {
                received = handler;
                return this;
            }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
            {
                opened = handler;
                return this;
            }

            public void EndInit() => owner.Start(appId, received, opened);
        }
    }
}
