/*
 * Handles a mobile request to select an artwork by content ID. It refuses with
 * TEMPORARILY_UNAVAILABLE while the screen is full-screen and launching is not possible, or when
 * the content is unknown or lacks image paths. Otherwise it builds a response echoing the IDs and
 * mattes and resolves which category to update. When "show" is true it launches the app with that
 * content; otherwise it issues a full-screen set command whose completion callback broadcasts the
 * selection and sends the response. Any exception ends in a REQUEST_PARSE_FAIL error.
 */
using System;
using System.Threading;
using ArtAppTextResources;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSelectImageCommand : MobileArtCommandBase
    {
        public MobileSelectImageCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileSelectImageCommand Execute");
            try
            {
                // The launch check applies only in full-screen; in any other UI status the request
                // goes on even if launching is not possible.
                AppUIStatus staus = ArtScreenAPI.GetUIStatus();
                ArtLog.I($"status : {staus}");
                if (staus == AppUIStatus.FullScreen && MobileManager.Instance.IsPossibleToLaunch() == false)
                {
                    ArtLog.I("TEMPORARILY_UNAVAILABLE data " + Data);
                    IoTServerControl.Instance.SendError(MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                    return;
                }
                ArtLog.I("Message Received data " + Data);
                var json = Newtonsoft.Json.Linq.JObject.Parse(Data);
                var request = json["request"]?.ToString();
                var contentID = json["content_id"]?.ToString();
                var categoryID = json["category_id"]?.ToString();
                var subCategoryID = json["sub_category_id"]?.ToString();

                bool showValue;
                // A missing or unparsable "show" leaves showValue false, so the default path only
                // sets the image without launching; "true" in any letter case parses as true.
                bool.TryParse(json["show"]?.ToString(), out showValue);
                ArtLog.I($"show : {showValue}");
                {
                    Content content;
                    // The content must exist before any response is built; an unknown or null
                    // content ID ends here with TEMPORARILY_UNAVAILABLE.
                    if (false == DataContent.Instance.GetContentItem(out content, contentID))
                    {
                        ArtLog.I("TEMPORARILY_UNAVAILABLE data " + Data);
                        IoTServerControl.Instance.SendError(MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                        return;
                    }

                    // image is not ready, can't update
                    if (string.IsNullOrEmpty(content.SmallThumbnailPath) || string.IsNullOrEmpty(content.ImagePath))
                    {
                        ArtLog.I("TEMPORARILY_UNAVAILABLE data " + Data);
                        IoTServerControl.Instance.SendError(MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID,
                            Data);
                        return;
                    }
                    
                    var oJson = GetCommonResponse();
                    oJson["content_id"] = contentID;
                    oJson["category_id"] = categoryID;
                    oJson["sub_category_id"] = subCategoryID;
                    oJson["matte_id"] = content.MatteType;
                    oJson["portrait_matte_id"] = content.PortraitMatteType;

                    // is_shown is "Yes" only when show was true, so on the set-only path it is
                    // always "No", matching the broadcast sent there.
                    oJson["is_shown"] = showValue ? "Yes" : "No";

                    var sendMessage = oJson.ToString();

                    // The subcategory takes precedence: with category_id "A" and sub_category_id
                    // "B" the update uses "B"; with no subcategory it uses "A".
                    string updateCategoryID = string.IsNullOrEmpty(subCategoryID) ? categoryID : subCategoryID;

                    {
                        Category item;
                        // When neither ID was sent, the default category for the content is looked
                        // up and used instead.
                        if (string.IsNullOrEmpty(updateCategoryID))
                        {
                            Category defaultCategory;
                            DataCategory.Instance.GetDefaultCategory(out defaultCategory, contentID, false);
                            updateCategoryID = defaultCategory.CategoryID;
                            ArtLog.E("categoryID is null. Set DefaultCategory : " + updateCategoryID);
                        }
                        // An unknown category sends INVALID_PARAMETER and then leaves the try
                        // block normally, so no parse-fail error follows.
                        if (false == DataCategory.Instance.GetCategoryItem(out item, updateCategoryID))
                        {
                            ArtLog.E("failed to GetCategoryItem : " + updateCategoryID);
                            IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                        }
                        else
                        {
                            if (showValue)
                            {
                                ArtLog.I("show : launch with info");
                                DataUtil.LaunchWithContent(contentID, updateCategoryID, sendMessage);
                            }
                            else
                            {
                                ArtLog.I("else : Just set with info");
                                // just send set event message

                                RequestFullScreen request1 = new RequestFullScreen(item, content, FullScreenRequester.mobile,
                                    RequestFullScreenType.Full, content.ImagePath);
                                // The full-screen request uses the resolved category item and the
                                // content's image path, with the mobile as requester.
                                DataSetFullScreenCommand setDataCommand = new DataSetFullScreenCommand(request1, null);

                                // The broadcast and response are sent only from this completion
                                // callback, so they follow the set command rather than this
                                // method's return; the callback's state argument is not inspected.
                                DataManager.Instance.RequestCommand(setDataCommand, (state) =>
                                {
                                    IoTServerControl.Instance.SendBroadcast(
                                        MobileBroadcastEvent.GetBroadcastImageSelected(contentID, content.MatteType,
                                                content.PortraitMatteType
                                            , "No"));

                                    IoTServerControl.Instance.Send(sendMessage);
                                });

                            }
                        }
                    }
                }

                // Every handled path returns here, which skips the REQUEST_PARSE_FAIL send below;
                // that send is reached only after an exception.
                return;
            }
            catch (Exception e)
            {
                ArtLog.I(e.ToString());
            }

            // Any exception thrown in the try block, not only a JSON parse failure, ends with
            // REQUEST_PARSE_FAIL.
            IoTServerControl.Instance.SendError(MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
        }

        public override string ToString()
        {
            return "MobileSelectImageCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
