using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// Usage logs (KPI) of the notification app: one event a user action, its values as
    /// "key=value;" pairs (empty values left out), filed under the page code of its category.
    /// </summary>
    internal static class KPILogger
    {
        private const string ServiceName = "notification";

        public enum CloseType
        {
            Etc,
            Timeout,
            ClickButton,
            Exit,
            Return,
        }

        public enum CategoryType
        {
            /// <summary>PG001: the user's action on a banner.</summary>
            NOTI_BANNER,
            /// <summary>PG002: the view-all button selected.</summary>
            VIEW_ALL_SEL,
            /// <summary>PG007: a notification shown.</summary>
            NOTI_SHOW,
        }

        private static string PageCode(CategoryType category)
        {
            switch (category)
            {
                case CategoryType.NOTI_BANNER: return "PG001";
                case CategoryType.VIEW_ALL_SEL: return "PG002";
                default: return "PG007";
            }
        }

        public static void SendKPILog(CategoryType category, Dictionary<string, string> data)
        {
            var description = string.Concat((data ?? new Dictionary<string, string>())
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(p => p.Key + "=" + p.Value + ";"));
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogSync(ServiceName, category.ToString(), PageCode(category), description);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to send KPI:" + e.Message);
            }
        }

        public static class Util
        {
            /// <summary>Whole seconds since startTime (milliseconds since 1970).</summary>
            public static long GetDurationSec(long startTime)
            {
                return (DateTimeOffset.Now.ToUnixTimeMilliseconds() - startTime) / 1000;
            }

            public static string TryGetNotificationCount()
            {
                try
                {
                    return NotificationDataProvider.GetNotificationCount().ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }

            /// <summary>The app in front behind the notification (empty when none is known).</summary>
            public static string GetBackgroundSource()
            {
                try
                {
                    var self = Application.Current?.ApplicationInfo.ApplicationId;
                    var running = ApplicationManager.GetRunningApplicationsAsync().Result;
                    return running.FirstOrDefault(c => c.ApplicationId != self && c.State == ApplicationRunningContext.AppState.Foreground)?.ApplicationId ?? string.Empty;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }
}
