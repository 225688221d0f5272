/*
 * Builds a list of plugins from a flags value of service types and starts loading each one in the
 * background. Init must run before LoadPlugins: it clears the list, creates a plugin for each set
 * flag that GetPlugin recognizes, and forwards each plugin's load event to this manager's
 * PluginLoaded handlers.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class PluginMgr
    {
        private readonly List<Plugin> plugins = new List<Plugin>();
        public event EventHandler<ServiceStateArgs> PluginLoaded;

        public void Init(ServiceTypes serviceFlag)
        {
            DetailLogger.Info($"serviceFlag: {serviceFlag}");

            plugins?.Clear();
            // Every defined enum value is tested against the flag, and any value GetPlugin does
            // not map is logged and skipped.
            foreach (ServiceTypes loopService in Enum.GetValues(typeof(ServiceTypes)))
            {
                if (serviceFlag.HasFlag(loopService))
                {
                    Plugin plugin = GetPlugin(loopService);
                    if (plugin == null)
                    {
                        DetailLogger.Info($"{loopService} Service is not supported. Skip");
                        continue;
                    }
                    // This passes the handlers attached to PluginLoaded at this moment, so
                    // handlers added after Init are not forwarded.
                    plugin.PluginLoaded += PluginLoaded;
                    plugins?.Add(plugin);
                    DetailLogger.Info($"{plugin.PluginName} Plugin added");
                }
            }
        }
        public void LoadPlugins()
        {
            DetailLogger.Info("LoadPlugins");
            foreach (Plugin p in plugins)
            {
                // The tasks are not awaited, so LoadPlugins returns at once, loads run
                // concurrently, and a failing load is not reported here.
                Task.Run(async () =>
                {
                    await p.LoadPlugin();
                });
            }
        }

        private Plugin GetPlugin(ServiceTypes serviceType)
        {
            switch (serviceType)
            {
                case ServiceTypes.SmartThings:
                    // Only SmartThings uses the StPlugin subtype.
                    return new StPlugin(serviceType, ServiceNames.SmartThings);

                case ServiceTypes.Ir:
                    return new Plugin(serviceType, ServiceNames.Ir);

                case ServiceTypes.Wifi:
                    return new Plugin(serviceType, ServiceNames.Wifi);

                case ServiceTypes.BT:
                    return new Plugin(serviceType, ServiceNames.BT);
            }

            return null;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{Plugins:[");
            if (plugins?.Count > 0)
            {
                foreach (var p in plugins)
                {
                    sb.Append(p).Append(", ");
                }
                // Drops the trailing ", ", so plugins A and B give "{Plugins:[A, B]}".
                sb.Remove(sb.Length - 2, 2);
            }
            return sb.Append("]}").ToString();
        }
    }
}
