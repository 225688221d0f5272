/*
 * Previews one artwork full screen from an app control. It reads the content, category, requester
 * and matte ids from the extras, then looks up the content and the category. Any matte overrides
 * are applied to the content before the launch starts with an INTENT full-screen request. The
 * mobile response and error are passed along only when both are present.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class PreviewHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            // A null ExtraData is rejected here because the reads below are not null-conditional.
            if (receivedAppControl.ExtraData == null)
            {
                ArtLog.E("ExtraData is null!!");
                return;
            }

            ArtLog.I("");

            string contentId = string.Empty, categoryId = string.Empty, requester = string.Empty, matteId = string.Empty,
                portraitMatteID = string.Empty, mobileResponse = string.Empty, mobileError = string.Empty;

            receivedAppControl.ExtraData.TryGet("contentid", out contentId);
            receivedAppControl.ExtraData.TryGet("categoryid", out categoryId);
            receivedAppControl.ExtraData.TryGet("requester", out requester);
            receivedAppControl.ExtraData.TryGet("matteid", out matteId);
            receivedAppControl.ExtraData.TryGet("portraitMatteid", out portraitMatteID);

            Dictionary<string, string> mobileErrorTuple = null;
            // Because of short-circuit evaluation, mobileError is read only when mobileResponse
            // exists. Without both values the request carries a null map.
            if (receivedAppControl.ExtraData.TryGet("mobileResponse", out mobileResponse) &&
                receivedAppControl.ExtraData.TryGet("mobileError", out mobileError))
            {
                mobileErrorTuple = new Dictionary<string, string>
                {
                    {"mobileResponse", mobileResponse},
                    {"mobileError", mobileError},
                };
            }

            if (string.IsNullOrEmpty(contentId) || string.IsNullOrEmpty(categoryId))
            {
                ArtLog.E("invalid param");
                return;
            }

            ArtLog.E("preview content " + contentId + " / category " + categoryId);

            // A missing category is only logged, and the launch continues with whatever value the
            // lookup set. A missing content ends the call below.
            if (!DataAPI.GetCategoryItem(out Category category, categoryId))
            {
                ArtLog.E("failed to GetCategoryItem");
            }

            if (!DataAPI.GetContentItem(out Content content, contentId))
            {
                ArtLog.E("failed to GetContentItem");
                return;
            }

            // A non-empty matte id replaces the content's own matte type; an empty one keeps it.
            if (!string.IsNullOrEmpty(matteId))
            {
                content.MatteType = matteId;
            }
            if (!string.IsNullOrEmpty(portraitMatteID))
            {
                content.PortraitMatteType = portraitMatteID;
            }

            // An absent or unrecognised requester becomes UNKNOWN.
            ConvertRequesterTypeFromStringToEnum(requester, out FullScreenRequester convertedRequester);
            mainControl.StartWithLaunchContent(new EntranceInfo(EntranceType.FullArt, category, content, null),
                new RequestFullScreen(category, content,
                convertedRequester, RequestFullScreenType.INTENT, content.ImagePath, mobileErrorTuple));
        }
    }
}
