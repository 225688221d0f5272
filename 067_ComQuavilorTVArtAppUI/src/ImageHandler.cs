/*
 * Shows one local image file in full art. It reads the image path and optional landscape and
 * portrait matte ids from the extra data, then builds a local-image Content whose id is the path
 * itself. That content starts with a LocalUpdate request from the Stub requester. Missing extra
 * data, an empty path, or a path with no file on disk ends the launch without showing anything.
 */
using System.Collections.Generic;
using System.IO;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ImageHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            if (receivedAppControl.ExtraData == null)
            {
                ArtLog.E("ExtraData is null!!!");
                return;
            }

            string imagePath = string.Empty;
            string matteID = string.Empty;
            string portraitMatteID = string.Empty;
            receivedAppControl.ExtraData.TryGet("imagepath", out imagePath);
            receivedAppControl.ExtraData.TryGet("matteid", out matteID);
            receivedAppControl.ExtraData.TryGet("portraitMatteid", out portraitMatteID);

            Dictionary<string, string> extraData = null;
            if (receivedAppControl.ExtraData.TryGet("mobileResponse", out string mobileMsg))
            {
                extraData = new Dictionary<string, string>
                {
                    {"mobileResponse", mobileMsg}
                };
            }

            ArtLog.I("imgPath :" + imagePath + ", matteid:" + matteID + ", potraitMatteID:" + portraitMatteID + " ");
            if (string.IsNullOrEmpty(imagePath) || File.Exists(imagePath) == false)
            {
                ArtLog.E("invalid input");
                return;
            }

            // The image path serves as the content id and is passed again as the request's string
            // argument, so two launches of the same file share one id.
            Content content = new Content()
            {
                ContentID = imagePath,
                ContentType = ContentDefine.ContentType.CONTENT_TYPE_LOCAL_IMAGE,
                ImagePath = imagePath,
                PhotoFilter = string.Empty,
            };

            // Matte types are set only when given, so an empty or missing id leaves Content's own
            // default matte in place.
            if (!string.IsNullOrEmpty(matteID))
            {
                content.MatteType = matteID;
            }

            if (!string.IsNullOrEmpty(portraitMatteID))
            {
                content.PortraitMatteType = portraitMatteID;
            }

            RequestFullScreen fullscreen = new RequestFullScreen(null, content, FullScreenRequester.Stub, RequestFullScreenType.LocalUpdate, imagePath, extraData);
            mainControl.StartWithLaunchContent(new EntranceInfo(EntranceType.FullArt, null, content, null), fullscreen);
        }
    }
}
