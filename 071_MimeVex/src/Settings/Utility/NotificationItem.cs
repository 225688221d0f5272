/*
 * Keeps a per-account smart notification setting as a JSON array in the shared data directory,
 * keyed by the current SSO login ID. The stored value is an int: NotificationState (1) means
 * enabled and 0 means disabled. GetNotificationDataForCurrentSSO defaults to enabled and writes a
 * default entry when the file, the list or the account's entry is missing. WriteNotificationData
 * replaces or appends the account's entry. Both rewrite the whole file through WriteToFile, and
 * its success becomes their return value.
 */
using Newtonsoft.Json;
using ZenlaLix.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MimeVex.Settings.Utility
{
    class NotificationItem
    {
        public NotificationItem(int notification)
        {
            this.Notification = notification;
        }

        public string AccountID { get; set; }
        public int Notification { get; set; }

        public override string ToString()
        {
            return "{" + string.Format("AccountID:{0}, Notification:{1}", AccountID, Notification) + "}";
        }
    }

    public class NotificationFileUtils
    {
        //store the notification utilities for smart notifications.
        private static readonly string FilePath = Tizen.Applications.Application.Current.DirectoryInfo.SharedData + "Notification";

        /// <summary>
        /// Reading compares stored values against this one, so any other number reads as disabled.
        /// </summary>
        private static int NotificationState = 1; //Enable-1

        /// <summary>
        /// The out value starts true, so a missing login ID (which returns false) and a newly
        /// written default both report enabled.
        /// </summary>
        public static bool GetNotificationDataForCurrentSSO(out bool isNotificationEnable)
        {
            isNotificationEnable = true;
            string ssoAccnt = SettingsUtil.GetCurrentLoginIDFromSSO();
            if (string.IsNullOrEmpty(ssoAccnt))
            {
                return false;
            }
            //if file is not there create file and return true with true

            if (!File.Exists(FilePath))
            {
                Logger.Error("File not exist: " + FilePath);
                NotificationItem deftech = new NotificationItem(NotificationState);
                deftech.AccountID = ssoAccnt;
                var notificationItem = new List<NotificationItem> { deftech };
                // The return value here says whether the default entry was written, not whether an
                // entry was found.
                return WriteToFile(notificationItem);
            }

            string json = File.ReadAllText(FilePath);

            List<NotificationItem> notiList = JsonConvert.DeserializeObject<List<NotificationItem>>(json);
            Logger.Info("json: " + json);
            // Content of null or [] is replaced by a single default entry for this ID.
            if (notiList == null || !notiList.Any())
            {
                NotificationItem deftech = new NotificationItem(NotificationState);
                deftech.AccountID = ssoAccnt;
                notiList = new List<NotificationItem> { deftech };
                return WriteToFile(notiList);
            }
            else
            {
                foreach (var item in notiList)
                {
                    //match with sso
                    if (item.AccountID.Equals(ssoAccnt))
                    {
                        // For example, a stored 1 gives true, and a stored 0 or 2 gives false.
                        if (item.Notification.Equals(NotificationState))
                            isNotificationEnable = true;
                        else
                            isNotificationEnable = false;
                        return true;
                    }
                }
                // The ID is unknown, so an enabled entry is appended and the other entries are
                // kept.
                NotificationItem defnoti = new NotificationItem(NotificationState);
                defnoti.AccountID = ssoAccnt;
                notiList.Add(defnoti);
                return WriteToFile(notiList);
            }
        }

        public static bool WriteNotificationData(bool isNotificationEnable)
        {
            string ssoAccnt = SettingsUtil.GetCurrentLoginIDFromSSO();
            // Maps true to 1 and false to 0 before any file access.
            int notification_enable = isNotificationEnable ? NotificationState : 0;
            if (string.IsNullOrEmpty(ssoAccnt))
            {
                Logger.Error("ssoAccnt is null " + ssoAccnt);
                return false;
            }

            if (!File.Exists(FilePath))
            {
                var notificationItem = new List<NotificationItem> { new NotificationItem(notification_enable) { AccountID = ssoAccnt } };
                return WriteToFile(notificationItem);
            }

            string json = File.ReadAllText(FilePath);
            List<NotificationItem> notiList = JsonConvert.DeserializeObject<List<NotificationItem>>(json);
            if (notiList == null || !notiList.Any())
            {
                notiList = new List<NotificationItem> { new NotificationItem(notification_enable) { AccountID = ssoAccnt } };
                return WriteToFile(notiList);
            }
            else
            {
                // The first matching entry is updated and written inside the lambda. The write's
                // result decides whether Any stops there. If no call returns true, a new entry is
                // appended and written.
                if (!notiList.Any(item =>
                {
                    if (item.AccountID.Equals(ssoAccnt))
                    {
                        item.Notification = notification_enable;
                        return WriteToFile(notiList);
                    }
                    else
                    {
                        return false;
                    }
                }))
                {
                    notiList.Add(new NotificationItem(notification_enable) { AccountID = ssoAccnt });
                    return WriteToFile(notiList);
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns false after logging when serializing or writing throws, and true otherwise.
        /// </summary>
        private static bool WriteToFile(List<NotificationItem> notification_item)
        {
            try
            {
                Logger.Info(string.Format("FilePath: {0}  notification_item: {1}", FilePath, notification_item));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(notification_item, Formatting.Indented));
            }
            catch (Exception e)
            {
                Logger.Error("Message " + e.Message + " Trace " + e.StackTrace);
                return false;
            }
            return true;
        }
    }
}
