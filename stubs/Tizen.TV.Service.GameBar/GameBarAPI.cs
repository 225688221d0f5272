// Stand-in for the TV's game bar service (Tizen.TV.Service.GameBar): whether its minimap zoom is
// on (setting gamebar.minimapzoom=1), and the request to close it, answered at once (1: closed).
using StubHost;

namespace Tizen.TV.Service.GameBar
{
    public class GameBarAPI
    {
        public delegate void MinimapZoomClosedCallBack(int result);

        static readonly GameBarAPI instance = new GameBarAPI();

        public static GameBarAPI Instance()
        {
            return instance;
        }

        public int GetMinimapZoomStatus(out bool zoom)
        {
            zoom = Host.Setting("gamebar.minimapzoom", "0") == "1";
            return 0;
        }

        public int RequestCloseMinimapZoom(MinimapZoomClosedCallBack callback)
        {
            Host.Print("gamebar", "RequestCloseMinimapZoom");
            callback?.Invoke(1);
            return 0;
        }
    }
}
