/*
 * Creates on demand one render-surface window kept in static state, placed below a parent window
 * given by id or read from config.
 */
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class WindManager
    {
        private static Wind wind;

        public static void CreateWind(int windowId)
        {
            // Once created, later calls are ignored whatever windowId they pass.
            if (wind == null)
            {
                wind = Wind.Instance(WindType.RenderSurface);
                wind.SetIgnoreRotTransform(true);
                wind.SetWindTitle("Badak wind for EdenView App");
                wind.SetWindAlpha(false);
                wind.SetWindParentBelow(windowId);
            }
        }

        public static Wind GetWind()
        {
            if (wind == null)
            {
                // Without an earlier CreateWind, the parent id comes from the PARENT_WIND_ID
                // config value.
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PARENT_WIND_ID, out int id);
                CreateWind(id);
            }
            return wind;
        }
    }
}
