/*
 * Starts a slideshow from a deep link, using the deep link's ID as the category id and its content
 * type as the slideshow type, with the stored slideshow interval.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SlideshowDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("SlideshowDeeplinkHandler");
            DataAPI.GetSlideShowInterval(out int interval);
            mainControl.StartWithSlideShow(new EntranceInfo(EntranceType.FullArt, null, null, null), deepLinkInfo.ID, interval, null, deepLinkInfo.ContentType);
        }
    }
}
