/*
 * Registers the device and scene view plugins with the version manager, but only when the platform
 * feature flag enables the service. Returning false means nothing was added. If adding either
 * plugin fails, the error is logged and the method still returns true.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Newtonsoft.Json;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory : IViewPluginFactory
    {
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {

            PreviewLogger.Entry();
            if (!Globals.CheckDigitalButlerSupport())
            {
                return false;
            }

            PreviewLogger.Info("Add DigitalButler ViewPlugin");
            // The agent wraps Alloc as the callback that builds plugin instances for this class
            // ID.
            if (!vvm.Add(VPDigitalButlerDevice.CLASS_ID, new ViewPluginAgent(VPDigitalButlerDevice.Alloc, 11), VPDigitalButlerDevice.DOXYGEN))
            {
                PreviewLogger.Error("Add VPDigitalButlerDevice failed");
            }

            if (!vvm.Add(VPDigitalButlerMode.CLASS_ID, new ViewPluginAgent(VPDigitalButlerMode.Alloc, 11), VPDigitalButlerMode.DOXYGEN))
            {
                PreviewLogger.Error("Add VPDigitalButlerMode failed");
            }

            return true;
        }
    }
}
