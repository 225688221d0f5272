/*
 * Applies a new matte to one content for the given rotation and stores mattes for both
 * orientations. The rotated orientation takes the new matte string as given. The other orientation
 * keeps its stored matte type but takes the new matte color. After the database update, a collage
 * matte also rebuilds the small thumbnail with the matte color as background. The command then
 * broadcasts the change to mobile and sends a KPI event.
 */
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataSetMatteTypeCommand : CommandBase
    {
        private readonly Category category;
        private readonly Content content;
        private readonly MatteInfo matteInfo;
        private readonly PanelInfo.RotationState rotationState;
        public DataSetMatteTypeCommand(Category category, Content content, MatteInfo matteInfo, PanelInfo.RotationState rotationState)
        {
            this.category = category;
            this.content = content;
            this.matteInfo = matteInfo;
            this.rotationState = rotationState;
        }

        public override void Execute()
        {
            ArtLog.I($"contentID({content.ContentID}), MatteType({matteInfo.MatteType}), MatteColor({matteInfo.MatteColor}), rotationState({rotationState})");

            string landscapeMatteStr = string.Empty;
            string portraitMatteStr = string.Empty;

            // Example: in Portrait, the portrait string is matteInfo.MatteStr, and the landscape
            // string is rebuilt from content.MatteType's type with the new color.
            if (rotationState == PanelInfo.RotationState.Portrait || rotationState == PanelInfo.RotationState.PortraitReverse)
            {
                portraitMatteStr = matteInfo.MatteStr;
                MatteControl.Instance.GetMatteInfo(content.MatteType, out var _matteInfo);
                MatteControl.Instance.GetMatteString(_matteInfo.MatteType, matteInfo.MatteColor, out landscapeMatteStr);
            }
            else
            {
                landscapeMatteStr = matteInfo.MatteStr;
                MatteControl.Instance.GetMatteInfo(content.PortraitMatteType, out var _matteInfo);
                MatteControl.Instance.GetMatteString(_matteInfo.MatteType, matteInfo.MatteColor, out portraitMatteStr);
            }
            DBControl.Instance.SetMatteType(content.ContentID, landscapeMatteStr, portraitMatteStr);

            // The thumbnail is first regenerated from the full image at small-thumbnail size, and
            // the background color is then applied to that fresh file. Done in the other order,
            // the resize would overwrite the color.
            if (MatteControl.Instance.IsCollageMatte(matteInfo.MatteStr))
            {
                MatteControl.Instance.GetMatteColor(matteInfo.MatteStr, out var r, out var g, out var b);
                ImageProcessing.Instance.Resize(content.ImagePath,
                    content.SmallThumbnailPath,
                    ImageProcessing.ART_SMALL_THUMB_WIDTH,
                    ImageProcessing.ART_SMALL_THUMB_HEIGHT,
                    false,
                    false);
                ImageProcessing.Instance.ApplyBackgroundColor(content.SmallThumbnailPath, r, g, b);
            }

            //Broadcast
            IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastMatteChanged(content.ContentID, landscapeMatteStr, portraitMatteStr));

            SendMatteKPI(matteInfo);
        }

        public override string ToString()
        {
            return "thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        /// <summary>
        /// KPI fields are filled on the shared EV014_MATTE object and then sent. Any exception is
        /// logged and swallowed so that it cannot fail the command after the matte was saved.
        /// </summary>
        private void SendMatteKPI(MatteInfo matteInfo)
        {
            try
            {
                KPILog.Instance.EV014_MATTE.ArtworkId = content.ContentID;
                KPILog.Instance.EV014_MATTE.SubCategory = category?.CategoryID;
                KPILog.Instance.EV014_MATTE.MatType = matteInfo.MatteTypeStr;
                KPILog.Instance.EV014_MATTE.MatColor = matteInfo.MatteColorStr;
                KPILog.Instance.EV014_MATTE.ContentType = KPILogUtil.GetContentType(content);
                KPILog.Instance.EV014_MATTE.SendKPILog(KPIServiceType.Art);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
    }
}
