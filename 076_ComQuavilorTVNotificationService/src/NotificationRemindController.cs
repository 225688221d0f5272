using System;
using Tizen.Applications.Notifications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Reminders: a remindable notification stays posted under its tag until the user acts on it.
    /// </summary>
    static class NotificationRemindController
    {
        /// <summary>Deletes the notification still posted under the tag, if any.</summary>
        public static void CancelRemind(string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            try
            {
                var pending = NotificationManager.Load(tag);
                NotificationManager.Delete(pending);
                ComUtil.LOGI("remind cancelled:" + tag);
            }
            catch (ArgumentException)
            {
                ComUtil.LOGI("no remind for " + tag);
            }
        }
    }
}
