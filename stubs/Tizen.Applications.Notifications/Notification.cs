// Stand-in for the platform's notification API (Tizen.Applications.Notifications): a notification
// with its texts, icon, tag, launch action, extra data bundles and active style (buttons, default
// button, hide and delete timeouts); NotificationManager posts it to the notification store
// (NotificationStore.cs), prints `notification: posted <id> app=<appid> tag=<tag> title=<title>`
// and tells the listeners of this process. Load finds one of this app's by tag; Delete removes it.
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;
using Tizen.Applications.NotificationEventListener;

namespace Tizen.Applications.Notifications
{
    public enum ButtonIndex
    {
        None = -1,
        First = 0,
        Second = 1,
        Third = 2,
    }

    public class Notification : IDisposable
    {
        readonly Dictionary<string, Bundle> extra = new Dictionary<string, Bundle>();
        readonly List<StyleBase> styles = new List<StyleBase>();

        public string Title { get; set; }
        public string Content { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// SubIcon is never written to the store record, so listeners and Load never see it. The
        /// platform, by contrast, posts the sub icon with the notification.
        /// </summary>
        public string SubIcon { get; set; }
        public string Tag { get; set; }
        public DateTime TimeStamp { get; set; } = DateTime.Now;
        public AppControl Action { get; set; }
        /// <summary>Whether the notification is shown on screen when posted (kept).</summary>
        public bool IsVisible { get; set; }

        /// <summary>The id the store gave it when posted (0 before).</summary>
        internal int PrivateId { get; set; }

        public void AddStyle(StyleBase style)
        {
            styles.RemoveAll(s => s.GetType() == style.GetType());
            styles.Add(style);
        }

        public T GetStyle<T>() where T : StyleBase => styles.OfType<T>().FirstOrDefault();

        public void SetExtraData(string key, Bundle value) => extra[key] = value;

        public Bundle GetExtraData(string key) => extra.TryGetValue(key, out var b) ? b : throw new ArgumentException("No extra data " + key);

        /// <summary>
        /// Empty body: nothing is released here, unlike the platform's notification, which frees
        /// its native handle.
        /// </summary>
        public void Dispose()
        {
        }

        public abstract class StyleBase
        {
        }

        public sealed class ActiveStyle : StyleBase
        {
            readonly List<ButtonAction> buttons = new List<ButtonAction>();
            int hideTimeout;
            int deleteTimeout;

            public bool IsAutoRemove { get; set; } = true;
            public ButtonIndex DefaultButton { get; set; } = ButtonIndex.None;

            public void AddButtonAction(ButtonAction action)
            {
                buttons.RemoveAll(b => b.Index == action.Index);
                buttons.Add(action);
            }

            internal IEnumerable<ButtonAction> Buttons => buttons.OrderBy(b => b.Index);

            /// <summary>Seconds until the shown notification hides.</summary>
            public void SetHideTimeout(int timeout) => hideTimeout = timeout;
            public int GetHideTimeout() => hideTimeout;

            /// <summary>Seconds until the notification is deleted.</summary>
            public void SetDeleteTimeout(int timeout) => deleteTimeout = timeout;
            public int GetDeleteTimeout() => deleteTimeout;

            internal int HideTimeout => hideTimeout;
            internal int DeleteTimeout => deleteTimeout;

            /// <summary>What is launched when the notification is hidden from outside, by timeout, or by the user (kept).</summary>
            public AppControl HiddenByExternalAction { get; set; }
            /// <summary>
            /// None of these three actions is written to the store record, so nothing is ever
            /// launched when the notification hides here. The platform launches them when the
            /// notification is hidden.
            /// </summary>
            public AppControl HiddenByTimeoutAction { get; set; }
            public AppControl HiddenByUserAction { get; set; }

            /// <summary>Seconds until the shown notification hides and until it is deleted.</summary>
            public void SetRemoveTime(int hideTime, int deleteTime)
            {
                hideTimeout = hideTime;
                deleteTimeout = deleteTime;
            }
        }

        public sealed class ButtonAction
        {
            public ButtonIndex Index { get; set; } = ButtonIndex.None;
            public string Text { get; set; }
            public string ImagePath { get; set; }
            public AppControl Action { get; set; }
        }

        internal NotificationStore.Record ToRecord(string appId)
        {
            var record = new NotificationStore.Record
            {
                Id = PrivateId,
                AppId = appId,
                Tag = Tag,
                Title = Title,
                Content = Content,
                Icon = Icon,
                Time = new DateTimeOffset(TimeStamp).ToUnixTimeMilliseconds(),
                Action = NotificationStore.ActionRecord.From(Action),
            };
            foreach (var pair in extra)
            {
                record.Extra[pair.Key] = pair.Value.Encode();
            }
            var active = GetStyle<ActiveStyle>();
            if (active != null)
            {
                record.HasActiveStyle = true;
                record.DefaultButton = (int)active.DefaultButton;
                record.HideTimeout = active.HideTimeout;
                record.DeleteTimeout = active.DeleteTimeout;
                record.AutoRemove = active.IsAutoRemove;
                record.Buttons = active.Buttons.Select(b => new NotificationStore.ButtonRecord
                {
                    Index = (int)b.Index,
                    Text = b.Text,
                    ImagePath = b.ImagePath,
                    Action = NotificationStore.ActionRecord.From(b.Action),
                }).ToList();
            }
            return record;
        }

        internal static Notification FromRecord(NotificationStore.Record record)
        {
            var n = new Notification
            {
                PrivateId = record.Id,
                Title = record.Title,
                Content = record.Content,
                Icon = record.Icon,
                Tag = record.Tag,
                TimeStamp = DateTimeOffset.FromUnixTimeMilliseconds(record.Time).LocalDateTime,
                Action = record.Action?.ToAppControl(),
            };
            foreach (var pair in record.Extra)
            {
                n.extra[pair.Key] = Bundle.Decode(pair.Value);
            }
            if (record.HasActiveStyle)
            {
                var active = new ActiveStyle { DefaultButton = (ButtonIndex)record.DefaultButton, IsAutoRemove = record.AutoRemove };
                active.SetHideTimeout(record.HideTimeout);
                active.SetDeleteTimeout(record.DeleteTimeout);
                foreach (var b in record.Buttons)
                {
                    active.AddButtonAction(new ButtonAction { Index = (ButtonIndex)b.Index, Text = b.Text, ImagePath = b.ImagePath, Action = b.Action?.ToAppControl() });
                }
                n.AddStyle(active);
            }
            return n;
        }
    }

    public static partial class NotificationManager
    {
        /// <summary>Posts the notification under this app's id; it gets the next free id.</summary>
        public static void Post(Notification notification)
        {
            if (notification == null)
            {
                throw new ArgumentException("notification is null");
            }
            var record = NotificationStore.Change(list =>
            {
                var r = notification.ToRecord(Host.AppId);
                r.Id = list.Count == 0 ? 1 : list.Max(x => x.Id) + 1;
                list.Add(r);
                return r;
            });
            notification.PrivateId = record.Id;
            Host.Print("notification", "posted " + record.Id + " app=" + record.AppId + " tag=" + record.Tag + " title=" + record.Title);
            NotificationListenerManager.RaiseAdded(record);
        }

        /// <summary>Replaces a posted notification (found by its id) with its new values.</summary>
        public static void Update(Notification notification)
        {
            var record = NotificationStore.Change(list =>
            {
                int i = list.FindIndex(x => x.Id == notification.PrivateId && x.AppId == Host.AppId);
                if (i < 0)
                {
                    return null;
                }
                list[i] = notification.ToRecord(Host.AppId);
                return list[i];
            });
            if (record == null)
            {
                throw new InvalidOperationException("The notification is not posted");
            }
            Host.Print("notification", "updated " + record.Id + " app=" + record.AppId + " tag=" + record.Tag + " title=" + record.Title);
            NotificationListenerManager.RaiseUpdated(record);
        }

        /// <summary>One of this app's posted notifications by its tag.</summary>
        public static Notification Load(string tag)
        {
            var record = NotificationStore.Change(list => list.FirstOrDefault(x => x.AppId == Host.AppId && x.Tag == tag));
            if (record == null)
            {
                throw new ArgumentException("No notification with tag " + tag);
            }
            return Notification.FromRecord(record);
        }

        public static void Delete(Notification notification)
        {
            if (notification == null || notification.PrivateId == 0)
            {
                throw new ArgumentException("The notification is not posted");
            }
            NotificationListenerManager.Delete(Host.AppId, notification.PrivateId);
        }

        /// <summary>Deletes all of this app's notifications.</summary>
        public static void DeleteAll()
        {
            foreach (var record in NotificationStore.All().Where(r => r.AppId == Host.AppId))
            {
                NotificationListenerManager.Delete(record.AppId, record.Id);
            }
        }
    }
}
