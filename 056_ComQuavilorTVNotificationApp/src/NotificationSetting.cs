/*
 * Keeps the list of notification senders and each sender's on/off choice in a JSON file in the
 * app's shared data. Init loads the file or starts with an empty list. Every change saves the
 * whole list back, and switching a sender on or off also sends a launch request to the
 * notification service naming that sender. Init has to run first for stored choices to count. File
 * and launch failures are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Tizen.Applications;
using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The senders of notifications ("services") and the user's on/off choice for each, kept in
    /// the app's shared data (notification_setting.json) so that the notification service can read
    /// the choices it hands on to the senders.
    /// </summary>
    internal static class NotificationSetting
    {
        private const string SettingFileName = "notification_setting.json";

        /// <summary>
        /// Starts empty, so calls made before Init work on an empty list; Init replaces it.
        /// </summary>
        private static List<ServiceInfo> services = new List<ServiceInfo>();

        /// <summary>
        /// Built from the running application's shared data directory on each use, so
        /// Application.Current has to be available.
        /// </summary>
        private static string FilePath => Path.Combine(Application.Current.DirectoryInfo.SharedData, SettingFileName);

        public static IReadOnlyList<ServiceInfo> Services => services;

        public static void Init()
        {
            // Reset first, so a missing, unreadable or malformed file leaves an empty list.
            services = new List<ServiceInfo>();
            try
            {
                if (File.Exists(FilePath))
                {
                    // A file holding JSON null deserializes to null, and the empty list is kept.
                    services = JsonConvert.DeserializeObject<List<ServiceInfo>>(File.ReadAllText(FilePath)) ?? services;
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to load the setting:" + e.Message);
            }
            NotiLogger.Info("services:" + services.Count);
        }

        /// <summary>A sender is added (on) by its service id; its name is its app's label when it is an app.</summary>
        public static void RegisterService(string serviceId)
        {
            if (string.IsNullOrEmpty(serviceId))
            {
                NotiLogger.Error("empty service id");
                return;
            }
            // Duplicates are refused, so each id appears at most once.
            if (Find(serviceId) != null)
            {
                NotiLogger.Info("already registered:" + serviceId);
                return;
            }

            // Example: the id of an installed app gets that app's label as its name; any other id
            // is used as its own name.
            string name = serviceId;
            try
            {
                // Only ArgumentException falls back to the id; other exceptions propagate to the
                // caller.
                name = ApplicationManager.GetInstalledApplication(serviceId).Label;
            }
            catch (ArgumentException)
            {
                // Not an app: the id is its name.
            }
            services.Add(new ServiceInfo { service_id = serviceId, service_name = name });
            // The new sender is written to the file at once.
            Save();
            NotiLogger.Info("registered:" + serviceId);
        }

        public static void UnregisterService(string serviceId)
        {
            // Removes every entry with the id and saves only when something was removed.
            if (services.RemoveAll(s => s.service_id == serviceId) > 0)
            {
                Save();
                NotiLogger.Info("unregistered:" + serviceId);
            }
            else
            {
                NotiLogger.Error("not registered:" + serviceId);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match; null when there is none.
        /// </summary>
        public static ServiceInfo Find(string serviceId) => services.FirstOrDefault(s => s.service_id == serviceId);

        /// <summary>An unknown sender's notifications show.</summary>
        public static bool IsServiceOn(string serviceId)
        {
            // An id not in the list counts as on.
            return Find(serviceId)?.onoff ?? true;
        }

        /// <summary>Keeps the user's choice and tells the notification service which sender changed.</summary>
        public static void SetServiceOn(string serviceId, bool on)
        {
            var service = Find(serviceId);
            // Unknown ids and unchanged values do nothing: no save and no request.
            if (service == null || service.onoff == on)
            {
                return;
            }
            service.onoff = on;
            // Saved before the service is told, so the file already holds the new choice when the
            // request goes out.
            Save();
            NotiLogger.Info($"{serviceId} : {on}");

            try
            {
                var appControl = new AppControl
                {
                    ApplicationId = AppIds.NotificationService,
                    Operation = AppControlOperations.Default,
                };
                // The extras flag an on/off update and name the one changed sender under
                // changed_service0.
                appControl.ExtraData.Add("update_onoff_option", "1");
                appControl.ExtraData.Add("changed_service0", serviceId);
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to tell the service:" + e.Message);
            }
        }

        private static void Save()
        {
            try
            {
                // Creates the shared data directory if it is missing. WriteAllText then replaces
                // the whole file with the indented list.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(services, Formatting.Indented));
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to save the setting:" + e.Message);
            }
        }
    }
}
