/*
 * Opens the video player with a new video-player entrance that holds only the deep-link info; the
 * given entrance info is not used.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class VideoPlayerDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("Video Player");

            mainControl.StartWithVideoPlayer(new EntranceInfo(EntranceType.VideoPlayer, null, null, deepLinkInfo));
        }
    }
}
