/*
 * Handles a mobile request to change the matte of a content item. It reads content_id plus a
 * landscape matte_id and/or a portrait_matte_id, then looks up the content and the matte and
 * checks that the matte can be composed with the image. It replies to the mobile side and only
 * after that queues a DataSetMatteTypeCommand with the matching rotation.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileChangeMatteCommand : MobileArtCommandBase
    {
        public MobileChangeMatteCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileChangeMatteCommand Execute");
            string contentID = string.Empty;
            string matteID = string.Empty;
            string portraitMatteID = string.Empty;

            try
            {
                ArtLog.I("Message Received data " + Data);
                JObject jsonObject = JObject.Parse(Data);
                contentID = jsonObject["content_id"]?.ToString();
                matteID = jsonObject["matte_id"]?.ToString();
                portraitMatteID = jsonObject["portrait_matte_id"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            // At least one of the two matte ids must be present. A missing content id or an
            // unknown content item is reported as TEMPORARILY_UNAVAILABLE, not INVALID_PARAMETER.
            if (string.IsNullOrEmpty(contentID) ||
                (string.IsNullOrEmpty(matteID) && string.IsNullOrEmpty(portraitMatteID)) ||
                !DataContent.Instance.GetContentItem(out var content, contentID))
            {
                ArtLog.E("TEMPORARILY_UNAVAILABLE");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                return;
            }

            // When both ids are given, the portrait one wins. For example, matte_id X with
            // portrait_matte_id Y selects Y and portrait rotation, and the reply then carries only
            // portrait_matte_id.
            var changeToPortrait = string.IsNullOrEmpty(portraitMatteID) ? false : true;
            var changeMatteType = changeToPortrait ? portraitMatteID : matteID;
            ArtLog.I($"CurrentRotation: {PanelInfo.CurrentRotation}, IsPortrait:{changeToPortrait}, changeMatteType:{changeMatteType} ");
            if (!MatteControl.Instance.GetMatteInfo(changeMatteType, out var matteInfo))
            {
                ArtLog.E("INVALID_PARAMETER ( changeMatteType IsNullOrEmpty or GetMatteInfo return false) ");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }
            // Compatibility is judged from the image size, the matte type, the chosen orientation
            // and whether the content is a user photo.
            if (!MatteControl.IsAvailableCompose(content.ImageWidth, content.ImageHeight, matteInfo.MatteType, changeToPortrait, content.IsMyPhotoContentType()))
            {
                ArtLog.E($"INVALID_PARAMETER ( IsAvailableCompose return false! ) matteInfo.MatteType:{matteInfo.MatteType}/ content.ImageWidth:{ content.ImageWidth}, content.ImageHeight:{content.ImageHeight} ");

                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // The reply is sent before the matte change is queued. A success reply therefore means
            // the request was accepted, not that the matte was applied.
            JObject response = GetCommonResponse();
            response["content_id"] = contentID;
            if (changeToPortrait)
                response["portrait_matte_id"] = portraitMatteID;
            else
                response["matte_id"] = matteID;

            string sendMessage = response.ToString();
            ArtLog.I("MobileChangeMatteCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);

            // The command is queued without a callback, so its outcome is never reported back to
            // the mobile side.
            PanelInfo.RotationState rotation = changeToPortrait ? PanelInfo.RotationState.Portrait : PanelInfo.RotationState.Landscape;
            DataManager.Instance.QuickRequestCommand(new DataSetMatteTypeCommand(null, content, matteInfo, rotation));
        }

        public override string ToString()
        {
            return "MobileChangeMatteCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
