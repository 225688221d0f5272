/*
 * Validates a phone's request to preview a content item and launches the art app in preview mode.
 * Checks run in order: launch availability, JSON parsing, content lookup, category resolution,
 * local image paths, then both landscape and portrait mattes. The first failure sends one error
 * reply and stops. On success nothing is sent from here. Instead, a ready success reply and a
 * ready error reply go into the launch request's extra data, to be sent by the launched app.
 */
using System;
using Tizen.Applications;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileStartPreviewCommand : MobileArtCommandBase
    {
        #region PROPERTY

        #endregion

        #region PUBLIC_METHOD
        public MobileStartPreviewCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I.Log("MobileStartPreviewCommand Execute");

            // Refuses only when no art UI is showing and MobileManager reports that a launch is
            // not possible. Any other UI status lets the request continue.
            if(ArtScreenAPI.GetUIStatus() == AppUIStatus.None && MobileManager.Instance.IsPossibleToLaunch() ==false)
            {
                ArtLog.I.Log("TEMPORARILY_UNAVAILABLE data " + Data);
                IoTServerControl.Instance.SendError(MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                return;
            }

            JObject data;
            try
            {
                ArtLog.I.Log("Message Received data " + Data);
                // Malformed or non-object JSON ends here with REQUEST_PARSE_FAIL.
                data = JObject.Parse(Data);
            }
            catch (Exception e)
            {
                ArtLog.E.Log(e.ToString());
                IoTServerControl.Instance.SendError(MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            // The null-conditional operator turns a missing key into null, so absent fields reach
            // the emptiness checks below instead of throwing.
            var contentID = data["content_id"]?.ToString();
            var categoryID = data["category_id"]?.ToString();
            var subCategoryID = data["sub_category_id"]?.ToString();
            var matteID = data["matte_id"]?.ToString();
            var portraitMatteID = data["portrait_matte_id"]?.ToString();

            // The content item found here is used later for its image paths and dimensions. An
            // empty id and an unknown id both give INVALID_PARAMETER.
            if (string.IsNullOrEmpty(contentID) || !DataContent.Instance.GetContentItem(out Content content, contentID))
            {
                ArtLog.E.Log("contentID  INVALID_PARAMETER data " + Data);
                IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // A non-empty sub-category wins. Example: category_id "A" with sub_category_id ""
            // gives "A"; with sub_category_id "B" it gives "B".
            var previewCategoryID = string.IsNullOrEmpty(subCategoryID) ? categoryID : subCategoryID;
            ArtLog.I.Log("previewCategoryID(" + previewCategoryID + ") /categoryID(" + categoryID + "), subCategoryID(" + subCategoryID + ") ");

            if (string.IsNullOrEmpty(previewCategoryID))
            {
                ArtLog.E.Log("categoryID IsNullOrEmpty: INVALID_PARAMETER data " + Data);
                IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // An unknown category is not fatal. The content's default category replaces it, and
            // only if that also fails does the request end with INVALID_PARAMETER.
            if (!DataCategory.Instance.GetCategoryItem(out Category category, previewCategoryID))
            {
                if (DataCategory.Instance.GetDefaultCategory(out category, contentID, false) && category != null)
                {
                    ArtLog.E.Log("categoryID(" + previewCategoryID + ") get fail!! Change to GetDefaultCategory(" + category.CategoryID + ")!");
                    previewCategoryID = category.CategoryID;
                }
                else
                {
                    ArtLog.E.Log("categoryID(" + previewCategoryID + ") get fail!  INVALID_PARAMETER data " + Data);
                    IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }
            }

            // Both the small thumbnail path and the image path must be set. If either is empty,
            // the reply is TEMPORARILY_UNAVAILABLE rather than INVALID_PARAMETER.
            if (string.IsNullOrEmpty(content.SmallThumbnailPath) || string.IsNullOrEmpty(content.ImagePath))
            {
                ArtLog.E.Log("Path : TEMPORARILY_UNAVAILABLE data " + Data);
                IoTServerControl.Instance.SendError(MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                return;
            }

            // 필수 param값은 여기서 체크한다.
            if (!IsAvailableMatteType(matteID, portraitMatteID, content))
            {
                // The reply sent for a rejected matte is INVALID_PARAMETER.
                ArtLog.E.Log("IsAvailableMatteType is false(" + matteID + ", " + portraitMatteID + ") : TEMPORARILY_UNAVAILABLE data " + Data);
                IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // 모든 것이 통과 된 후 데이터를 붙인다.
            JObject responseJson = GetCommonResponse();
            // The success reply is the common response plus the requested content_id.
            responseJson["content_id"] = contentID;

            // Built now and handed to the launched app with the request's id, so a later failure
            // there can be reported against this request. The error code is the fixed value -10.
            string errorMessage = new JObject()
            {
                ["request_id"] = RequestID,
                ["event"] = "error",
                ["error_code"] = (-10).ToString(),
                ["request_data"] = Data
            }.ToString();

            string message = responseJson.ToString();

            ArtLog.I.Log("message : " + message);
            // The launch happens last, only after every check has passed.
            Preview(contentID, previewCategoryID, matteID, portraitMatteID, message, errorMessage);
        }

        public override string ToString()
        {
            return "MobileStartPreviewCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
        #endregion

        #region PRIVATE_METHOD
        /// <summary>
        /// Packs the ids and both prepared replies into AppControl extra data. The matte keys are
        /// added only when non-empty. A launch exception is only logged, so the phone then gets
        /// neither reply from this command.
        /// </summary>
        private void Preview(string contentID, string categoryID, string matteID, string potraitMatteID, string message, string errorMessage)
        {
            ArtLog.E.Log("launch with content : " + contentID + ", " + categoryID + ", " + matteID + ", " + potraitMatteID);
            var aCtrl = new AppControl { ApplicationId = ApplicationID.ArtApp };

            aCtrl.ExtraData.Add("mode", "preview");
            aCtrl.ExtraData.Add("contentid", contentID);
            aCtrl.ExtraData.Add("categoryid", categoryID);
            aCtrl.ExtraData.Add("requester", "mobile");
            aCtrl.ExtraData.Add("mobileResponse", message);
            aCtrl.ExtraData.Add("mobileError", errorMessage);

            if (!string.IsNullOrEmpty(matteID))
            {
                aCtrl.ExtraData.Add("matteid", matteID);
            }
            if (!string.IsNullOrEmpty(potraitMatteID))
            {
                aCtrl.ExtraData.Add("portraitMatteid", potraitMatteID);
            }

            try
            {
                AppControl.SendLaunchRequest(aCtrl);
            }
            catch (Exception e)
            {
                ArtLog.E.Log(e.ToString());
            }
        }

        /// <summary>
        /// Both mattes are required. A landscape matte and a portrait matte must each resolve
        /// through GetMatteInfo and pass IsAvailableCompose for the content's image size, or the
        /// result is false. The fourth IsAvailableCompose argument is false for the landscape check
        /// and true for the portrait check. The rotation logged here plays no part in the decision.
        /// </summary>
        private bool IsAvailableMatteType(string matteID, string portraitMatteID, Content content)
        {
            ArtLog.I.Log(string.Format("CurrentRotation: {0}, matteID:{1}, portraitMatteID:{2} ", PanelInfo.CurrentRotation, matteID, portraitMatteID));

            // landscape curMatte
            if (!MatteControl.Instance.GetMatteInfo(matteID, out MatteInfo landscapeMatteInfo))
            {
                ArtLog.E.Log("INVALID_PARAMETER Landscape ( changeMatteType IsNullOrEmpty or GetMatteInfo return false) ");
                return false;
            }

            if (!MatteControl.IsAvailableCompose(content.ImageWidth, content.ImageHeight, landscapeMatteInfo.MatteType, false, content.IsMyPhotoContentType()))
            {
                ArtLog.E.Log(string.Format("INVALID_PARAMETER ( IsAvailableCompose return false! ) landscapeMatteInfo.MatteType:{0}/ content.ImageWidth:{1}, content.ImageHeight:{2} ",
                    landscapeMatteInfo.MatteType, content.ImageWidth, content.ImageHeight));
                return false;
            }

            // potrait curMatte
            if (!MatteControl.Instance.GetMatteInfo(portraitMatteID, out MatteInfo portraitMatteInfo))
            {
                ArtLog.E.Log("INVALID_PARAMETER Portrait( changeMatteType IsNullOrEmpty or GetMatteInfo return false) ");
                return false;
            }

            if (!MatteControl.IsAvailableCompose(content.ImageWidth, content.ImageHeight, portraitMatteInfo.MatteType, true, content.IsMyPhotoContentType()))
            {
                ArtLog.E.Log(string.Format("INVALID_PARAMETER ( IsAvailableCompose return false! ) portraitMatteInfo.MatteType:{0}/ content.ImageWidth:{1}, content.ImageHeight:{2} ",
                    portraitMatteInfo.MatteType, content.ImageWidth, content.ImageHeight));
                return false;
            }

            return true;
        }
        #endregion
    }
}
