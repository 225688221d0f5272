using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The services that send notifications through this service, each with its on/off option
    /// (what the service's data-control consumers ask for as "service_onoff_option"). Kept in the
    /// service's data folder (service_info.txt, one "id=kind,on" a line; kind "was" for an app
    /// registered by its id, "provider" for one named by a data-control request).
    /// </summary>
    class ServiceIdProvider
    {
        public const string KindWas = "was";
        public const string KindProvider = "provider";

        /// <summary>The notification app keeps the user's on/off choices here, in its shared data.</summary>
        private const string SettingFileName = "notification_setting.json";

        public static ServiceIdProvider Instance { get; } = new ServiceIdProvider();

        private readonly Dictionary<string, (string kind, bool on)> services = new Dictionary<string, (string kind, bool on)>();
        private bool loaded = false;

        private ServiceIdProvider()
        {
        }

        private static string FilePath => Path.Combine(Application.Current.DirectoryInfo.Data, "service_info.txt");

        public IEnumerable<string> ServiceIds
        {
            get
            {
                EnsureLoaded();
                return services.Keys.ToList();
            }
        }

        public string KindOf(string serviceId)
        {
            EnsureLoaded();
            return services.TryGetValue(serviceId, out var info) ? info.kind : null;
        }

        public bool IsOn(string serviceId)
        {
            EnsureLoaded();
            return services.TryGetValue(serviceId, out var info) && info.on;
        }

        /// <summary>A data-control request names a service: it is kept (on) if new.</summary>
        public void AddServiceInfoProvider(string serviceId)
        {
            Add(serviceId, KindProvider);
        }

        public void Add(string serviceId, string kind)
        {
            if (string.IsNullOrEmpty(serviceId))
            {
                return;
            }
            EnsureLoaded();
            if (!services.ContainsKey(serviceId))
            {
                services[serviceId] = (kind, true);
                Save();
                ComUtil.LOGI("service added:" + serviceId);
            }
        }

        public void Remove(string serviceId)
        {
            EnsureLoaded();
            if (services.Remove(serviceId))
            {
                Save();
                ComUtil.LOGI("service removed:" + serviceId);
            }
        }

        /// <summary>Loads the kept services (a data-control launch: the consumers ask next).</summary>
        public void LoadServiceInfoProvider()
        {
            services.Clear();
            loaded = true;
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                var values = line.Substring(eq + 1).Split(',');
                services[line.Substring(0, eq)] = (values[0], values.Length < 2 || values[1] == "true");
            }
            ComUtil.LOGI("services loaded:" + services.Count);
        }

        /// <summary>
        /// The user switched the service on or off in the notification app: its option is read
        /// from the notification app's settings.
        /// </summary>
        public void UpdateServiceInfoProvider(string serviceId)
        {
            EnsureLoaded();
            bool? on = ReadOption(serviceId);
            if (on == null)
            {
                ComUtil.LOGE("no option for " + serviceId);
                return;
            }
            var kind = services.TryGetValue(serviceId, out var info) ? info.kind : KindProvider;
            services[serviceId] = (kind, on.Value);
            Save();
            ComUtil.LOGI("service option " + serviceId + "=" + on.Value);
        }

        private static bool? ReadOption(string serviceId)
        {
            try
            {
                var app = ApplicationManager.GetInstalledApplication(ServiceController.NotificationAppId);
                var file = Path.Combine(app.SharedDataPath, SettingFileName);
                if (!File.Exists(file))
                {
                    return null;
                }
                var entry = JArray.Parse(File.ReadAllText(file)).FirstOrDefault(x => (string)x["service_id"] == serviceId);
                return entry == null ? null : (bool?)entry["onoff"];
            }
            catch (Exception e)
            {
                ComUtil.LOGE("failed to read the notification setting:" + e.Message);
                return null;
            }
        }

        private void EnsureLoaded()
        {
            if (!loaded)
            {
                LoadServiceInfoProvider();
            }
        }

        private void Save()
        {
            File.WriteAllLines(FilePath, services.Select(p => p.Key + "=" + p.Value.kind + "," + (p.Value.on ? "true" : "false")));
        }
    }
}
