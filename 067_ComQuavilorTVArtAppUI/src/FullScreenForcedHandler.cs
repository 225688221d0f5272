/*
 * Forces a full-screen start of the latest content, but only while the UI is in Navigation; in any
 * other status the request is logged and ignored. A "mobileResponse" extra is wrapped into the
 * extra data for the start. The "requester" extra string is converted to a FullScreenRequester
 * through the base class helper.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FullScreenForcedHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I();

            AppUIStatus uiStatus = DataAPI.GetUIStatus();
            if (uiStatus == AppUIStatus.Navigation)
            {
                ArtLog.I("AppUIStatus is Navigation. Do fullscreen-forced handling");

                Dictionary<string, string> extraData = null;
                string mobileMsg = null;
                if (receivedAppControl.ExtraData?.TryGet("mobileResponse", out mobileMsg) == true)
                {
                    extraData = new Dictionary<string, string>
                    {
                        {"mobileResponse", mobileMsg}
                    };
                }

                string requester = string.Empty;
                // A missing "requester" leaves the empty string, which is still passed to the
                // converter.
                receivedAppControl.ExtraData?.TryGet("requester", out requester);

                ConvertRequesterTypeFromStringToEnum(requester, out var eRequester);

                mainControl.StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null), eRequester, extraData);
            }
            else
            {
                ArtLog.I($"AppUIStauts is NOT Navigation(current : {uiStatus}). Do nothing.");
            }
        }
    }
}
