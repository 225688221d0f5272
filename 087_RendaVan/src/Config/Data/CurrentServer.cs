/*
 * Holds three server values (IoT cloud, UI meta and plugin), each read and written under a
 * per-instance lock. Both constructors can take their values from
 * VconfTool.GetCurrentCloudServerState. The parameterless one always does. The three-argument one
 * does when any argument is null or empty, and then all three given values are replaced, not only
 * the missing one.
 */
using RendaVan.Common;
using ZenlaLix.Common;

namespace RendaVan.Config.Data
{
    public class CurrentServer
    {
        private readonly object locker = new object();
        /// <summary>
        /// Example: ("a", "", "c") ends with all three values taken from the system state, so "a"
        /// and "c" are dropped.
        /// </summary>
        public CurrentServer(string iotCloudServer, string uiMetaServer, string pluginServer)
        {
            this.IoTCloudServer = iotCloudServer;
            this.UIMetaServer = uiMetaServer;
            this.PluginServer = pluginServer;
            if(this.IoTCloudServer.IsNullOrEmpty() || this.UIMetaServer.IsNullOrEmpty() || this.PluginServer.IsNullOrEmpty())
            {
                var (iot, meta, plugin) = VconfTool.GetCurrentCloudServerState();
                this.IoTCloudServer = iot;
                this.UIMetaServer = meta;
                this.PluginServer = plugin;
            }
        }

        public CurrentServer()
        {
            var (iot, meta, plugin) = VconfTool.GetCurrentCloudServerState();
            this.IoTCloudServer = iot;
            this.UIMetaServer = meta;
            this.PluginServer = plugin;
        }

        private string ioTCloudServer;
        private string uIMetaServer;
        private string pluginServer;

        /// <summary>
        /// AppConfigData uses this value as the inner key for per-user settings, so changing it
        /// changes which CurrentConfig GetCurrentConfig returns.
        /// </summary>
        public string IoTCloudServer
        {
            get
            {
                lock (locker)
                {
                    return ioTCloudServer;
                }
            }

            set
            {
                lock (locker)
                {
                    ioTCloudServer = value;
                }
            }
        }
        public string UIMetaServer
        {
            get
            {
                lock (locker)
                {
                    return uIMetaServer;
                }
            }

            set
            {
                lock (locker)
                {
                    uIMetaServer = value;
                }
            }
        }
        public string PluginServer
        {
            get
            {
                lock (locker)
                {
                    return pluginServer;
                }
            }

            set
            {
                lock (locker)
                {
                    pluginServer = value;
                }
            }
        }
    }
}
