/*
 * Loads a plugin through the base Plugin loader and reacts to the outcome: a loaded plugin is
 * asked for its devices, a plugin waiting for a connection posts WaitingConnectedEvent to the
 * shared Fsm, and any other result posts PluginLoadFailedEvent.
 */
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class StPlugin : Plugin
    {
        public StPlugin(ServiceTypes serviceType, string pluginName) : base(serviceType, pluginName)
        {
        }

        public override async Task LoadPlugin()
        {
            var loadResult = await LoadPluginAsync(PluginName);
            switch (loadResult)
            {
                case PluginLoadResult.LOAD_RESULT_LOADED:
                    Logger.Info(PluginName + " Plugin loading Task done");
                    // Devices are requested only after a successful load, and LoadPlugin completes
                    // only after that request finishes.
                    await RequestDevices(PluginName);
                    Logger.Info(PluginName + " Request Devices Task done");
                    break;
                case PluginLoadResult.LOAD_RESULT_WAITING_CONNECTED:
                    {
                        FsmEvent fsmEvent = new WaitingConnectedEvent();
                        Fsm.Instance.ProcessEvent(fsmEvent);
                        break;
                    }
                default:
                    {
                        FsmEvent fsmEvent = new PluginLoadFailedEvent();
                        Fsm.Instance.ProcessEvent(fsmEvent);
                        break;
                    }
            }
        }

        private async Task RequestDevices(string pluginName)
        {
            Logger.Info("RequestDevices: " + pluginName);
            // The result is only logged; a failed request raises no Fsm event.
            var loadResult = await Requester.RequestDevicesAsync(pluginName, 10u);

            Logger.Info($"load result: { loadResult }");
        }
    }
}
