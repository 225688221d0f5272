// Stand-in for the platform's notification listener (Tizen.Applications.NotificationEventListener):
// the app that shows notifications reads all apps' notifications from the notification store
// (stubs/Tizen.Applications.Notifications/NotificationStore.cs), deletes them (printed
// `notification: deleted <id>`, `notification: deleted all`), sends user events to their poster
// (printed `notification: event <id> <type>`), and hears of notifications added, updated or deleted
// in this process (on the main loop).
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;
using Tizen.Applications.Notifications;

namespace Tizen.Applications.NotificationEventListener
{
    public enum ButtonIndex
    {
        None = -1,
        First = 0,
        Second = 1,
        Third = 2,
    }

    public enum UserEventType
    {
        ClickOnButton1 = 0,
        ClickOnButton2,
        ClickOnButton3,
        ClickOnNotification = 18,
        HiddenByUser = 100,
        HiddenByTimeout = 101,
        HiddenByExternal = 102,
        DeleteNotification = 103,
    }

    public class NotificationEventArgs : EventArgs
    {
        public int UniqueNumber { get; internal set; }
        public string AppID { get; internal set; }
        public string Title { get; internal set; }
        public string Content { get; internal set; }
        public string Icon { get; internal set; }
        public string Tag { get; internal set; }
        public DateTime TimeStamp { get; internal set; }
        public AppControl Action { get; internal set; }

        /// <summary>The styles by name ("Active").</summary>
        public IDictionary<string, StyleArgs> Style { get; } = new Dictionary<string, StyleArgs>();

        public IDictionary<string, Bundle> ExtraData { get; } = new Dictionary<string, Bundle>();

        /// <summary>The extra data bundle under key; throws when there is none.</summary>
        public Bundle GetExtraData(string key) => ExtraData.TryGetValue(key, out var b) ? b : throw new ArgumentException("No extra data " + key);

        public class StyleArgs : EventArgs
        {
        }

        public class ActiveStyleArgs : StyleArgs
        {
            public bool IsAutoRemove { get; internal set; }
            public ButtonIndex DefaultButton { get; internal set; } = ButtonIndex.None;
            /// <summary>Seconds until the shown notification hides (0: none given).</summary>
            public int HideTimeout { get; internal set; }
            public int DeleteTimeout { get; internal set; }
            public IList<ButtonActionArgs> Button { get; } = new List<ButtonActionArgs>();
        }

        public class ButtonActionArgs : EventArgs
        {
            public ButtonIndex Index { get; internal set; }
            public string Text { get; internal set; }
            public string ImagePath { get; internal set; }
            public AppControl Action { get; internal set; }
        }

        internal static NotificationEventArgs From(NotificationStore.Record r)
        {
            var args = new NotificationEventArgs
            {
                UniqueNumber = r.Id,
                AppID = r.AppId,
                Title = r.Title,
                Content = r.Content,
                Icon = r.Icon,
                Tag = r.Tag,
                TimeStamp = DateTimeOffset.FromUnixTimeMilliseconds(r.Time).LocalDateTime,
                Action = r.Action?.ToAppControl(),
            };
            foreach (var pair in r.Extra)
            {
                args.ExtraData[pair.Key] = Bundle.Decode(pair.Value);
            }
            if (r.HasActiveStyle)
            {
                var active = new ActiveStyleArgs { IsAutoRemove = r.AutoRemove, DefaultButton = (ButtonIndex)r.DefaultButton, HideTimeout = r.HideTimeout, DeleteTimeout = r.DeleteTimeout };
                foreach (var b in r.Buttons)
                {
                    active.Button.Add(new ButtonActionArgs { Index = (ButtonIndex)b.Index, Text = b.Text, ImagePath = b.ImagePath, Action = b.Action?.ToAppControl() });
                }
                args.Style["Active"] = active;
            }
            return args;
        }
    }

    public class NotificationDeleteEventArgs : EventArgs
    {
        public int UniqueNumber { get; internal set; }
    }

    public static class NotificationListenerManager
    {
        public static event EventHandler<NotificationEventArgs> Added;
        public static event EventHandler<NotificationEventArgs> Updated;
        public static event EventHandler<NotificationDeleteEventArgs> Deleted;

        /// <summary>All posted notifications, oldest first.</summary>
        public static IList<NotificationEventArgs> GetList()
        {
            return NotificationStore.All().OrderBy(r => r.Id).Select(NotificationEventArgs.From).ToList();
        }

        /// <summary>The posted notification with this id; null when there is none.</summary>
        public static NotificationEventArgs GetNotificationEventArgs(int uniqueNumber)
        {
            var record = NotificationStore.Find(uniqueNumber);
            return record == null ? null : NotificationEventArgs.From(record);
        }

        public static void Delete(string appId, int uniqueNumber)
        {
            bool removed = NotificationStore.Change(list => list.RemoveAll(r => r.Id == uniqueNumber && (appId == null || r.AppId == appId)) > 0);
            if (!removed)
            {
                throw new ArgumentException("No notification " + uniqueNumber + " of " + appId);
            }
            Host.Print("notification", "deleted " + uniqueNumber);
            RaiseDeleted(uniqueNumber);
        }

        public static void DeleteAll()
        {
            var ids = NotificationStore.Change(list =>
            {
                var all = list.Select(r => r.Id).ToList();
                list.Clear();
                return all;
            });
            Host.Print("notification", "deleted all");
            foreach (var id in ids)
            {
                RaiseDeleted(id);
            }
        }

        /// <summary>Tells the poster what the user did with the notification.</summary>
        public static void SendEvent(int uniqueNumber, UserEventType type)
        {
            // Only prints the line. Nothing reaches the app that posted the notification, unlike
            // the platform's listener, which passes the event on to that app.
            Host.Print("notification", "event " + uniqueNumber + " " + type);
        }

        internal static void RaiseAdded(NotificationStore.Record record)
        {
            var args = NotificationEventArgs.From(record);
            Host.Loop.Post(() => Added?.Invoke(null, args));
        }

        internal static void RaiseUpdated(NotificationStore.Record record)
        {
            var args = NotificationEventArgs.From(record);
            Host.Loop.Post(() => Updated?.Invoke(null, args));
        }

        static void RaiseDeleted(int id)
        {
            Host.Loop.Post(() => Deleted?.Invoke(null, new NotificationDeleteEventArgs { UniqueNumber = id }));
        }
    }
}
