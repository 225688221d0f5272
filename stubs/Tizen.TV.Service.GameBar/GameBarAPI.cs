// Stand-in for the TV's game bar service (Tizen.TV.Service.GameBar): whether its minimap zoom is
// on (setting gamebar.minimapzoom=1), and the request to close it, answered at once (1: closed);
// where it shows its popup layout (setting gamebar.screenposition=Top|Bottom, none when unset).
using StubHost;

namespace Tizen.TV.Service.GameBar
{
    public enum ScreenPositionType
    {
        Top,
        Bottom,
    }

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

        /// <summary>0 with the popup layout's position; -1 when it shows none.</summary>
        public int GetScreenPosition(out ScreenPositionType position)
        {
            return global::System.Enum.TryParse(Host.Setting("gamebar.screenposition", ""), out position) ? 0 : -1;
        }

        public int RequestCloseMinimapZoom(MinimapZoomClosedCallBack callback)
        {
            Host.Print("gamebar", "RequestCloseMinimapZoom");
            callback?.Invoke(1);
            return 0;
        }
    }
}
