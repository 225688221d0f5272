/*
 * Registers the hotel home view plugin with the version manager, handing it VPHotelHome's id,
 * allocator, version and description. A failed registration is only logged, and GetViewPlugin
 * returns true either way.
 */
using Tizen.TV.Service.ViewPlugin;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class Factory : IViewPluginFactory
    {
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            FSLogger.Debug("Add HotelHome ViewPlugin factory");

            if (!vvm.Add(VPHotelHome.CLASS_ID, new ViewPluginAgent(VPHotelHome.Alloc, VPHotelHome.VERSION), VPHotelHome.DOXYGEN))
            {
                FSLogger.Error("Add VPHotelHome failed");
            }

            return true;
        }

    }
}
