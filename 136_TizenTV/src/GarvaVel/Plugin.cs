/*
 * Loads one named plugin through CapiWrapper and reports the outcome as a service state for its
 * ServiceType. LoadPlugin awaits the load and raises PluginLoaded with ServiceAvailable only for
 * PluginLoadResult.Success, and with ServiceUnavailable for any other result.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class Plugin
    {
        public ServiceTypes ServiceType { get; set; }
        public string PluginName { get; set; }
        /// <summary>
        /// Raised once by each LoadPlugin call that completes; if the load throws, the exception
        /// propagates and no event is raised.
        /// </summary>
        public event EventHandler<ServiceStateArgs> PluginLoaded;

        public Plugin(ServiceTypes serviceType, string pluginName)
        {
            this.ServiceType = serviceType;
            this.PluginName = pluginName;
        }

        /// <summary>
        /// Virtual, so a subclass can replace the load-and-notify sequence while reusing
        /// LoadPluginAsync.
        /// </summary>
        public virtual async Task LoadPlugin()
        {
            PluginLoadResult result = await LoadPluginAsync(PluginName);
            switch (result)
            {
                case PluginLoadResult.Success:
                    {
                        DetailLogger.Info(PluginName + " Plugin loading Task done");
                        // The null-conditional call means a load with no subscribers completes
                        // silently.
                        PluginLoaded?.Invoke(this, new ServiceStateArgs(ServiceType, ServiceStates.ServiceAvailable));
                        break;
                    }
                default:
                    {
                        PluginLoaded?.Invoke(this, new ServiceStateArgs(ServiceType, ServiceStates.ServiceUnavailable));
                        break;
                    }
            }
        }

        /// <summary>
        /// Logs before and after the native load and returns its result unchanged, without raising
        /// any event itself.
        /// </summary>
        protected async Task<PluginLoadResult> LoadPluginAsync(string pluginName)
        {
            DetailLogger.Info(pluginName + " try to load");
            PluginLoadResult result = await CapiWrapper.Instance.PluginLoadAsync(pluginName);
            DetailLogger.Info(string.Format("{0} plugin loaded, result: {1}", pluginName, result));

            return result;
        }

        public override string ToString()
        {
            return string.Format("{{ServiceType:{0}, PluginName:{1}}}", ServiceType, PluginName);
        }
    }
}
