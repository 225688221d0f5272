using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications.NotificationEventListener;
using Tizen.NUI;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The posted notifications the app knows of: loaded from the platform at start (retried
    /// every second while the platform cannot give them), then kept up to date from the
    /// platform's added, updated and deleted events, which are handed on to the views.
    /// </summary>
    internal static class NotificationDataProvider
    {
        private const uint RetryIntervalMs = 1000;
        private const int MaxRetryCount = 5;

        /// <summary>The id of the notification the app was launched for; -99 until one is handled.</summary>
        public static int initialUniqueNumber = -99;

        private static readonly List<NotificationInfo> notifications = new List<NotificationInfo>();
        private static Timer retryTimer = null;
        private static int retryCount = 0;

        /// <summary>The known notifications, oldest first.</summary>
        public static IReadOnlyList<NotificationInfo> Notifications => notifications;

        public static void Init()
        {
            NotificationListenerManager.Added += OnAdded;
            NotificationListenerManager.Updated += OnUpdated;
            NotificationListenerManager.Deleted += OnDeleted;
            if (!LoadList())
            {
                retryTimer = new Timer(RetryIntervalMs);
                retryTimer.Tick += OnRetry;
                retryTimer.Start();
            }
        }

        public static void RemoveRetryTimer()
        {
            if (retryTimer != null)
            {
                retryTimer.Stop();
                retryTimer.Dispose();
                retryTimer = null;
            }
        }

        /// <summary>The notifications the centre lists.</summary>
        public static int GetNotificationCount()
        {
            return notifications.Count(n => !n.IsDisabledShowInCenter);
        }

        public static NotificationInfo Find(int uid) => notifications.FirstOrDefault(n => n.UniqueId == uid);

        /// <summary>
        /// A new notification: it joins the list and is shown, unless its sender is switched off or
        /// it is posted to be listed only.
        /// </summary>
        public static void ProcessNotificationAddEvent(NotificationEventArgs args)
        {
            var info = new NotificationInfo(args);
            int idx = notifications.FindIndex(n => n.UniqueId == info.UniqueId);
            if (idx >= 0)
            {
                notifications[idx] = info;
            }
            else
            {
                notifications.Add(info);
            }
            NotiLogger.Info($"added {info.UniqueId} from {info.AppID}");

            if (!NotificationSetting.IsServiceOn(info.ServiceId))
            {
                NotiLogger.Info($"{info.ServiceId} is off, not shown");
                return;
            }
            ViewManager.Instance.OnNotificationAdded(info);
        }

        private static bool LoadList()
        {
            try
            {
                var list = NotificationListenerManager.GetList();
                notifications.Clear();
                notifications.AddRange(list.Select(args => new NotificationInfo(args)));
                NotiLogger.Info("loaded notifications:" + notifications.Count);
                return true;
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to load notifications:" + e.Message);
                return false;
            }
        }

        private static bool OnRetry(object sender, Timer.TickEventArgs e)
        {
            retryCount++;
            if (LoadList() || retryCount >= MaxRetryCount)
            {
                retryTimer = null;
                return false;
            }
            return true;
        }

        private static void OnAdded(object sender, NotificationEventArgs e)
        {
            ProcessNotificationAddEvent(e);
        }

        private static void OnUpdated(object sender, NotificationEventArgs e)
        {
            var info = new NotificationInfo(e);
            int idx = notifications.FindIndex(n => n.UniqueId == info.UniqueId);
            if (idx < 0)
            {
                ProcessNotificationAddEvent(e);
                return;
            }
            notifications[idx] = info;
            ViewManager.Instance.OnNotificationUpdated(info);
        }

        private static void OnDeleted(object sender, NotificationDeleteEventArgs e)
        {
            if (notifications.RemoveAll(n => n.UniqueId == e.UniqueNumber) > 0)
            {
                NotiLogger.Info("deleted " + e.UniqueNumber);
                ViewManager.Instance.OnNotificationDeleted(e.UniqueNumber);
            }
        }
    }
}
