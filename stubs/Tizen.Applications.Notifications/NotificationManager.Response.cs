// Stand-in for the user's answer to an app's notification (Tizen.Applications.Notifications):
// the launcher's command `event notification.response type=<Primary|Secondary|BodyCenter|Close|...>
// [id=<n>]` answers the notification <n> (default: the last one this process posted): it prints
// `notification: response <id> <type>` and raises NotificationManager.ResponseReceived on the main
// loop.
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.Applications.Notifications
{
    /// <summary>What the user did with a notification: a button (Primary: the first), the body, or closed it.</summary>
    public enum NotificationResponseEventType
    {
        None,
        Primary,
        Secondary,
        Tertiary,
        BodyCenter,
        Close,
        Hidden,
        Timeout,
    }

    public class NotificationResponseEventArgs : EventArgs
    {
        public NotificationResponseEventType EventType { get; internal set; }

        /// <summary>The id of the notification answered.</summary>
        public int NotificationId { get; internal set; }
    }

    public static partial class NotificationManager
    {
        static EventHandler<NotificationResponseEventArgs> responseReceived;

        public static event EventHandler<NotificationResponseEventArgs> ResponseReceived
        {
            add
            {
                Host.EventHandler -= OnHostEvent;
                Host.EventHandler += OnHostEvent;
                responseReceived += value;
            }
            remove => responseReceived -= value;
        }

        static void OnHostEvent(string name, List<KeyValuePair<string, string>> pairs)
        {
            if (name != "notification.response")
            {
                return;
            }
            string type = pairs.FirstOrDefault(p => p.Key == "type").Value ?? "";
            string idText = pairs.FirstOrDefault(p => p.Key == "id").Value;
            int id = int.TryParse(idText, out int given) ? given
                : NotificationStore.All().Where(r => r.AppId == Host.AppId).Select(r => r.Id).DefaultIfEmpty(0).Max();
            if (!Enum.TryParse(type, true, out NotificationResponseEventType eventType))
            {
                Console.Error.WriteLine("notification: unknown response type " + type);
                return;
            }
            Host.Print("notification", "response " + id + " " + eventType);
            responseReceived?.Invoke(null, new NotificationResponseEventArgs { EventType = eventType, NotificationId = id });
        }
    }
}
