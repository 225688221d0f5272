/*
 * Handles an instant-on launch by ending the welcome mode app and starting the latest content with
 * the "instanton" tag. If the window is already resumed, the welcome mode ends at once. Otherwise
 * a one-shot handler on MainWindowStackChanged ends it at the next stack change. On non-VIP
 * models, the main scaler is released and video moves to the bottom plane before the content
 * starts.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class InstantOnHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            if (WindowControl.Instance.IsResumed)
            {
                ArtLog.E("Window is already resumed. Terminate welcome mode.");

                TerminateWelcomeMode();
            }
            else
            {
                ArtLog.E("Window isn't resumed. Wait for window to raise.");

                WindowControl.Instance.MainWindowStackChanged += OnMainWindowStackChanged;
            }
    
            if(SystemInfoUtil.LifeStyleType != LifeStyleTypes.Vip)
            {   //if Not lifestyle model support b2b try keeping the video planes for voice assistant service
                ScreenAPI.ScreenManagerReleaseMainScaler();
                ScreenAPI.ScreenManagerSetVideoPlaneOrder(ScreenManagerVideoPlaneOrder.VideoToBottom);
            }

            mainControl.StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null), FullScreenRequester.None, "instanton");
        }

        private void TerminateWelcomeMode()
        {
            ArtLog.E("+");

            // Models with ambient lite support send "onByApp" to the welcome mode app instead of
            // "terminate".
            string mode = SystemInfoUtil.IsAmbientLiteSupport ? "onByApp" : "terminate";

            List<KeyValuePair<string, string>> bundle = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("mode", mode) };

            ExApplicationControl.LaunchApp("org.tizen.welcome-mode", bundle);

            ArtLog.E("-");
        }

        private void OnMainWindowStackChanged()
        {
            ArtLog.E("+");

            // Setting the event to null makes this handler run only once, and it also removes any
            // other subscriber on that event.
            WindowControl.Instance.MainWindowStackChanged = null;

            TerminateWelcomeMode();
            
            ArtLog.E("-");
        }
    }
}
