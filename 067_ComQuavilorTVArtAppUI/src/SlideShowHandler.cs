/*
 * Starts a slideshow of one category from an app control. The category id and interval extras are
 * required, and the interval must parse as a number. An optional group tag is recorded for KPI
 * logging. The mobile response and type extras are passed through to the slideshow start.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SlideShowHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I("");

            string categoryID = string.Empty, interval = string.Empty, mobileResponse = string.Empty, type = string.Empty,
            groupTag = string.Empty;

            receivedAppControl.ExtraData?.TryGet("categoryid", out categoryID);
            receivedAppControl.ExtraData?.TryGet("interval", out interval);
            receivedAppControl.ExtraData?.TryGet("mobileResponse", out mobileResponse);
            receivedAppControl.ExtraData?.TryGet("type", out type);
            receivedAppControl.ExtraData?.TryGet("group_tag", out groupTag);

            // With a null ExtraData both values stay empty, so this check ends the call.
            if (string.IsNullOrEmpty(categoryID) || string.IsNullOrEmpty(interval))
            {
                ArtLog.E("invalid input!");
                return;
            }

            if (!NumericUtil.TryParse(interval, out int conv))
            {
                ArtLog.E("failed to parse interval " + interval);
                return;
            }

            ArtLog.E(string.Format("categoryID : {0} interval {1}", categoryID, conv));
            if (!string.IsNullOrEmpty(groupTag))
            {
                KPILogUtil.SetDeepLinkGroupTag(groupTag);
            }

            // The entrance carries no category or content; the category id is passed separately.
            mainControl.StartWithSlideShow(new EntranceInfo(EntranceType.FullArt, null, null, null), categoryID, conv, mobileResponse, type);
        }
    }
}
