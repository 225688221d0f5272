/*
 * Loads a plugin by its name and acts on the load outcome. A finished load leads to a device
 * request for the service of the same name, with a ten-second scan timeout. Any other outcome is
 * passed to the state-machine singleton as an event instead.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// StPlugin
    /// </summary>
    internal class StPlugin : Plugin
    {
        /// <summary>
        /// StPlugin
        /// </summary>
        /// <param name="serviceType">ServiceTypes</param>
        /// <param name="pluginName">PluginName</param>
        public StPlugin(ServiceTypes serviceType, string pluginName) : base(serviceType, pluginName)
        {
        }

        /// <summary>
        /// LoadPlugin
        /// </summary>
        /// <returns>None</returns>
        public override async Task LoadPlugin()
        {
            PluginLoadResult result = await LoadPluginAsync(PluginName);
            // Devices are fetched only after a completed load, because the plugin must be in place
            // before it is queried.
            switch (result)
            {
                case PluginLoadResult.LOAD_RESULT_LOADED:
                    Logger.Info(PluginName + " Plugin loading Task done");
                    await RequestDevices(PluginName);
                    Logger.Info(PluginName + " Request Devices Task done");
                    break;

                // A load still waiting for a connection is reported as its own event rather than
                // as a failure, and no devices are requested.
                case PluginLoadResult.LOAD_RESULT_WAITING_CONNECTED:
                    FsmEvent waitingConnectedEvent = new WaitingConnectedEvent();
                    Fsm.Instance.ProcessEvent(waitingConnectedEvent);
                    break;

                // Every other result, including values not named here, is treated as a failed
                // load.
                default:
                    FsmEvent pluginLoadFailedEvent = new PluginLoadFailedEvent();
                    Fsm.Instance.ProcessEvent(pluginLoadFailedEvent);
                    break;
            }
        }

        /// <summary>
        /// RequestDevices
        /// </summary>
        /// <param name="pluginName">PluginName</param>
        /// <returns>None</returns>
        private async Task RequestDevices(string pluginName)
        {
            Logger.Info("RequestDevices: " + pluginName);
            // The plugin name is used as the service name for the device request.
            var serviceName = pluginName;
            var scanTimeoutSec = 10u;
            // The request result is only logged, so callers of LoadPlugin cannot tell whether
            // fetching devices succeeded.
            var result = await Requester.RequestDevicesAsync(serviceName, scanTimeoutSec);
            Logger.Info($"load result: {result}");
        }
    }
}
