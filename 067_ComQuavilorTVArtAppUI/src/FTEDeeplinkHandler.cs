/*
 * Deep-link handler that starts the main control on its FTE launch path with the entrance info;
 * the deep-link info argument is not used.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FTEDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E(" FTEDeeplinkHandler ");

            mainControl.StartWithLaunchFTE(info);
        }
    }
}
