/*
 * Handles a plain launch with no specific mode. Two known caller ids have their id passed along as
 * "callerID" extra data. The latest content starts in full art when that extra data exists, on VIP
 * lifestyle or B2B-option models, or when the window is already resumed. In every other case the
 * handler only raises the main window and starts no content.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class DefaultHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I();
            string sender = receivedAppControl.CallerApplicationId ?? string.Empty;
            Dictionary<string, string> extraData = null;

            if (sender == "org.tizen.bmplayer" || sender == "com.quavilor.tv.voiceassistant-music")
            {
                extraData = new Dictionary<string, string>
                {
                    {"callerID", sender}
                };
                ArtLog.E($"{sender} launch Artapp");
            }
            if (extraData != null ||
                SystemInfoUtil.LifeStyleType == LifeStyleTypes.Vip ||
                SystemInfoUtil.IsSupportB2BOption ||
                UI.WindowControl.Instance.IsResumed)
            {
                mainControl.StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null), FullScreenRequester.None, extraData);
            }
            else
            {
                UI.WindowControl.Instance.RaiseMainWindow();
            }
        }
    }
}
