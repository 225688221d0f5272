/*
 * Loads one named platform plugin through CapiWrapper and reports the outcome as a service state
 * for its ServiceType. LoadPlugin awaits LoadPluginAsync, which logs around the load call and
 * returns its result unchanged, then raises PluginLoaded. Handlers must be attached to
 * PluginLoaded before LoadPlugin runs in order to see the result.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Plugin
    {
        public ServiceTypes ServiceType { get; set; }
        public string PluginName { get; set; }

        public Plugin(ServiceTypes serviceType, string pluginName)
        {
            ServiceType = serviceType;
            PluginName = pluginName;
        }

        /// <summary>
        /// Raised on whichever thread finishes the awaited load. PluginMgr starts loads through
        /// Task.Run, so handlers cannot assume the thread that called LoadPlugins.
        /// </summary>
        public event EventHandler<ServiceStateArgs> PluginLoaded;

        /// <summary>
        /// Raises PluginLoaded exactly once per completed call: Available only on LOAD_RESULT_LOADED,
        /// Unavailable for every other result.
        /// </summary>
        public virtual async Task LoadPlugin()
        {
            if (await LoadPluginAsync(PluginName) != PluginLoadResult.LOAD_RESULT_LOADED)
            {
                PluginLoaded?.Invoke(this, new ServiceStateArgs(ServiceType, ServiceStates.ServiceUnavailable));
                return;
            }
            DetailLogger.Info(PluginName + " Plugin loading Task done");
            PluginLoaded?.Invoke(this, new ServiceStateArgs(ServiceType, ServiceStates.ServiceAvailable));
        }

        protected async Task<PluginLoadResult> LoadPluginAsync (string pluginName)
        {
            DetailLogger.Info(pluginName + " try to load");
            var result = await CapiWrapper.Instance.PluginLoadAsync(pluginName);
            DetailLogger.Info($"{pluginName} plugin loaded, result: {result}");
            return result;
        }

        public override string ToString()
        {
            return $"{{ServiceType:{ServiceType}, PluginName:{PluginName}}}";
        }
    }
}
