/*
 * A single shared object that sends user events for notifications and deletes notifications
 * through the platform's notification listener. Every platform call is wrapped so that a failure
 * is logged and swallowed, and callers get neither a result nor an exception. Sending a delete
 * event and deleting are separate steps.
 */
using System;
using Tizen.Applications.NotificationEventListener;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// What the app does to posted notifications: tells their senders what the user did, and
    /// deletes them from the platform.
    /// </summary>
    internal class NotificationDataController
    {
        /// <summary>
        /// Created once, when the type is first used; the private constructor keeps it the only
        /// instance.
        /// </summary>
        public static NotificationDataController Instance { get; } = new NotificationDataController();

        private NotificationDataController()
        {
        }

        public void SendEvent(NotificationInfo info, UserEventType type)
        {
            // A null info is logged and ignored.
            if (info == null)
            {
                NotiLogger.Error("info is null");
                return;
            }
            SendEvent(info.UniqueId, type);
        }

        /// <summary>
        /// Sends only the delete user event; removing the notification itself is Delete's job.
        /// </summary>
        public void SendDeleteEventToUid(int uid)
        {
            SendEvent(uid, UserEventType.DeleteNotification);
        }

        public void SendDeleteEventToAll()
        {
            // Walks NotificationDataProvider.Notifications as it stands. Each send catches its own
            // failure, so one bad uid does not stop the rest.
            foreach (var info in NotificationDataProvider.Notifications)
            {
                SendEvent(info.UniqueId, UserEventType.DeleteNotification);
            }
        }

        /// <summary>
        /// Deletes one notification by the posting app's id and the notification's uid.
        /// </summary>
        public void Delete(string appId, int uid)
        {
            try
            {
                NotificationListenerManager.Delete(appId, uid);
            }
            catch (Exception e)
            {
                NotiLogger.Error($"Failed to delete {uid}:{e.Message}");
            }
        }

        public void DeleteAll()
        {
            try
            {
                NotificationListenerManager.DeleteAll();
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to delete all:" + e.Message);
            }
        }

        /// <summary>
        /// Both public send paths end here, so every event failure is logged with its type and uid.
        /// </summary>
        private void SendEvent(int uid, UserEventType type)
        {
            try
            {
                NotificationListenerManager.SendEvent(uid, type);
            }
            catch (Exception e)
            {
                NotiLogger.Error($"Failed to send {type} to {uid}:{e.Message}");
            }
        }
    }
}
