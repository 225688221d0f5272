/*
 * Launches one artwork full screen from a deep link, building a full-screen request from the
 * entrance info's category and content with the deep link as requester.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FullArtDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("FullArtDeeplinkHandler");
            // Extra is null when the entrance carries no deep-link info.
            var rsInfo = new RequestFullScreen(info.CategoryInfo, info.ContentInfo, FullScreenRequester.DEEPLINK,
                    RequestFullScreenType.DEEPLINK, string.Empty, info.DeepLinkInfo?.Extra, -1);

            mainControl.StartWithLaunchContent(info, rsInfo);
        }
    }
}
