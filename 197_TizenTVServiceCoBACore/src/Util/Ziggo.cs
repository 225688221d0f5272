using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// While the cable operator's video on demand (Ziggo VOD, run by the MHEG app) plays, nothing
    /// else may start from a tile: the components ask ShowPopup first and stop when it answers true.
    /// </summary>
    public static class Ziggo
    {
        /// <summary>
        /// True when the VOD runs (memory/org.tizen.ug-mheg/running-ziggo-vod): the user is told so
        /// in a toast. False otherwise, and the caller goes on.
        /// </summary>
        public static bool ShowPopup()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ZiggoVodRunning, out bool running);
            if (!running)
            {
                return false;
            }

            FSLogger.Info("Ziggo VOD is running");
            new ToastPopup(ResourceHelper.Text("TV_SID_EDEN_FUNCTION_NOT_AVAIL_ZIGGO_VOD")).Show();
            return true;
        }
    }
}
