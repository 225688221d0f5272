/*
 * Builds the plugins for the services selected in a flag value and starts loading them in the
 * background. Init must run first: it clears the list and creates a plugin for each set flag that
 * GetPlugin recognises. It also wires each plugin's PluginLoaded straight to this manager's
 * handlers. LoadPlugins then starts every plugin's load on the thread pool and returns at once, so
 * results arrive only through PluginLoaded, in no fixed order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Plugin Manager class
    /// </summary>
    internal class PluginMgr
    {
        private readonly List<Plugin> plugins = new List<Plugin>();
 
        public event EventHandler<ServiceStateArgs> PluginLoaded;

        public void Init(ServiceTypes serviceFlag)
        {
            DetailLogger.Info($"serviceFlag: {serviceFlag}");
            plugins?.Clear();
            foreach (var serviceType in (ServiceTypes[])Enum.GetValues(typeof(ServiceTypes)))
            {
                if (serviceFlag.HasFlag(serviceType))
                {
                    var plugin = GetPlugin(serviceType);
                    if (plugin == null)
                    {
                        DetailLogger.Info($"{serviceType} Service is not supported. Skip");
                        continue;
                    }
                    // This adds the manager's delegate as it stands now, not the event itself, so
                    // handlers must subscribe to PluginMgr.PluginLoaded before Init. Later
                    // subscribers are not called, and if there is no subscriber yet, nothing is
                    // attached.
                    plugin.PluginLoaded += PluginLoaded;
                    plugins?.Add(plugin);
                    DetailLogger.Info(plugin.PluginName + " Plugin added");
                }
            }
        }

        public void LoadPlugins()
        {
            DetailLogger.Info("LoadPlugins");
            foreach (Plugin plugin in plugins)
            {
                // The task is neither kept nor awaited, so a slow plugin does not hold up the
                // others, and the caller cannot wait for any load to finish.
                Task.Run(async () =>
                {
                    await plugin.LoadPlugin();
                });
            }
        }

        private Plugin GetPlugin(ServiceTypes serviceType)
        {
            switch (serviceType)
            {
                case ServiceTypes.SmartThings:
                    return new StPlugin(serviceType, ServiceNames.SmartThings);
                case ServiceTypes.Ir:
                    return new Plugin(serviceType, ServiceNames.Ir);
                case ServiceTypes.Wifi:
                    return new Plugin(serviceType, ServiceNames.Wifi);
                case ServiceTypes.BT:
                    return new Plugin(serviceType, ServiceNames.BT);
                // The source list service: the IoT apps (087) start their SmartThings data once it
                // is available, so its plugin loads as the others do.
                case ServiceTypes.SourceList:
                    return new Plugin(serviceType, ServiceNames.Source);
                default:
                    return null;
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder("{Plugins:[");
            if (plugins?.Count > 0)
            {
                foreach (var plugin in plugins)
                {
                    builder.Append(plugin).Append(", ");
                }
                // Drops the comma and space after the last entry. An empty list skips this step
                // and yields {Plugins:[]}.
                builder.Remove(builder.Length - 2, 2);
            }
            return builder.Append("]}").ToString();
        }
    }
}
