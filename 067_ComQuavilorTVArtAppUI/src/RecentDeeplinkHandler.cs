/*
 * Relaunches a recent item from a deep link. The recent entry is found by the deep link's ID, its
 * affiliation ID gives the category, and its content and type form the full-screen request.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class RecentDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("RecentDeeplinkHandler");
            DataAPI.GetRecentItemByID(out Recent recentInfo, deepLinkInfo.ID);
            DataCategory.Instance.GetCategoryItem(out var category, recentInfo?.AffiliationID);
            var scInfo = new RequestFullScreen(category, recentInfo?.Content,
                FullScreenRequester.DEEPLINK, (RequestFullScreenType)recentInfo?.Type, string.Empty,
                string.Empty);

            mainControl.StartWithLaunchContent(info, scInfo);
        }
    }
}
