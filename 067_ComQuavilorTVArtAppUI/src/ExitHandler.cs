/*
 * Handles an exit request, but acts only while the main window is resumed; a request arriving
 * otherwise is dropped. For "uneditable_tlog" content it first records a Tlog cycle entered by
 * Vista or hotel and left by Exit. It then picks the terminate reason and exit type from the
 * "reason" extra and the current key grab state. After exiting, it forwards any "mobileResponse"
 * text to the IoT server.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ExitHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            AppUIStatus uiStatus = DataAPI.GetUIStatus();
            ArtLog.I($"uiStatus = {uiStatus}, key mode : {KeyUtil.CurrentKeyGrabType}");

            if (UI.WindowControl.Instance.IsResumed == true)
            {
                VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out var contenttype);

                if (contenttype?.Equals("uneditable_tlog") == true)
                {
                    ArtLog.E("Content is Tlog Content");
                    VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.VistaOrHotel, TlogExitByTypes.Exit));
                }

                string reason = string.Empty;
                // Only a "paused" reason exits with UnavailableResource; every other case reports
                // the exit as requested by another app.
                if ((receivedAppControl.ExtraData?.TryGet("reason", out reason) == true) && (reason == "paused"))
                {
                    MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.UnavailableResource, ExitType.DefaultFocus);
                }
                else if (KeyUtil.CurrentKeyGrabType == KeyGrabTypes.All)
                {   // 앰비언트 앱 올라온채로 개발자모드 앱 띄우면 여기로 들어옴.
                    MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.RequestedByAnotherApp, ExitType.ForceLowerWindow);
                }
                else
                {
                    MainControlUtil.Exit(ScreenManagerAmbientappTerminateReason.RequestedByAnotherApp, ExitType.DefaultFocus);
                }

                string mobileMsg = null;
                // The message is sent after Exit has been called on every path; an absent or empty
                // value sends nothing.
                receivedAppControl.ExtraData?.TryGet("mobileResponse", out mobileMsg);
                if (!string.IsNullOrEmpty(mobileMsg))
                {
                    ArtLog.E("send msg");
                    DataAPI.SendIoTServerMessage(mobileMsg);
                }
            }
        }
    }
}
