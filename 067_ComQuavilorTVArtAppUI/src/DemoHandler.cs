/*
 * Only when the device reports CES mode does this start the latest content in full art and then
 * switch the demo control to "demo"; otherwise the launch is ignored.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DemoHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I();
            if (SystemInfoUtil.IsCesMode())
            {
                mainControl.StartWithLaunchLatestContent(new EntranceInfo(EntranceType.FullArt, null, null, null), FullScreenRequester.None, null);
                DemoControl.SetDemoMode("demo");
            }
        }
    }
}
