/*
 * Handles a mobile request that starts or stops a slideshow. Execute reads "value", "category_id",
 * "sub_category_id" and "type" from the JSON in Data and builds the reply up front. It then either
 * cancels the running slideshow for "off", or validates the interval and category and launches the
 * art app in slideshow mode. "value" is an interval in minutes, and the category must exist and
 * hold content that can be shown as a slideshow. On the launch path no reply is sent here; the
 * reply text travels in the launch request as "mobileResponse".
 */
using Com.Quavilor.TV.ArtApp;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetSlideshowStatusCommand : MobileArtCommandBase
    {
        private string value;
        private string categoryID;
        private string subCategoryID;

        public MobileSetSlideshowStatusCommand(string data) : base(data)
        {
            this.value = string.Empty;
            this.categoryID = string.Empty;
            this.subCategoryID = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetSlideshowStatusCommand Execute");
            var type = string.Empty;

            try
            {
                ArtLog.I("Message Received data " + Data);
                Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(Data);
                this.value = jsonData["value"]?.ToString();
                this.categoryID = jsonData["category_id"]?.ToString();
                this.subCategoryID = jsonData["sub_category_id"]?.ToString();
                type = jsonData["type"]?.ToString();
                // Any missing or unrecognised type falls back to "slideshow", so only "slideshow"
                // and "shuffleslideshow" ever reach the reply and the launch request.
                if (string.IsNullOrEmpty(type) ||  type != "slideshow"&& type!= "shuffleslideshow")
                {
                    type = "slideshow";
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            if (string.IsNullOrEmpty(this.value))
            {
                ArtLog.E("value IsNullOrEmpty");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // The reply is built before branching so the same text serves both the "off" path and
            // the launch path.
            Newtonsoft.Json.Linq.JObject jsonObject = GetCommonResponse();
            jsonObject["value"] = this.value;
            jsonObject["category_id"] = this.categoryID;
            jsonObject["sub_category_id"] = this.subCategoryID;
            jsonObject["type"] = type;
            string sendMessage = jsonObject.ToString();

            // Stopping needs no category: "off" cancels and replies at once, without any of the
            // checks below.
            if (this.value == "off")
            {
                DataFullScreen.Instance.CancelSlideshow();
                ArtLog.I("MobileSetSlideshowStatusCommand Execute - sendMessage : " + sendMessage);
                IoTServerControl.Instance.Send(sendMessage);
                return;
            }

            int actualValue;
            // The minutes value is converted to seconds for the validity check; for example, "5"
            // becomes 300 seconds. A non-numeric or unsupported value gets INVALID_PARAMETER.
            if (!NumericUtil.TryParse(this.value, out actualValue) || !DataFullScreen.Instance.IsValidSlideshowDurationValue(actualValue * 60))
            {
                ArtLog.E("unsupported value");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            try
            {
                if (string.IsNullOrEmpty(categoryID))
                {
                    ArtLog.E("categoryID IsNullOrEmpty");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }

                bool result = DataCategory.Instance.GetCategoryItem(out Category categoryItem, categoryID);
                // If GetCategoryItem succeeds but gives a null item, the ?. comparison becomes
                // null == 0, which is false, so this check lets it through.
                if (result == false || categoryItem?.NumOfContent == 0)
                {
                    ArtLog.E(string.Format("{0} : GetCategoryItem fail or category NumOfContent is 0", result));
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }

                // This filter runs only when the list lookup succeeds and returns items; if the
                // lookup fails or returns nothing, the launch still goes ahead.
                if ( true == DataAPI.GetContentList(out System.Collections.Generic.List<string> lstContents, categoryItem?.CategoryID ,categoryItem?.CategoryType))
                {
                    if( lstContents != null && lstContents.Count > 0)
                    {
                        // remove unsupport item
                        lstContents.RemoveAll(x => {
                            // Only items that are found and report no slideshow support are
                            // dropped; an ID whose lookup fails stays in the list.
                            return DataAPI.GetContentItem(out Content item, x) && (false == item.IsSupportSlideshow());
                        });
                        ArtLog.E(string.Format("count {0}", lstContents.Count));
                        if (lstContents.Count == 0)
                        {
                            ArtLog.E(string.Format("{0} : category slideshow content is 0", result));
                            IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                            return;
                        }
                    }
                }                            

                int intervalSecond;
                // value is parsed again here, after already passing the same parse above. The
                // result is turned into seconds just below, so 10 minutes becomes an interval of
                // 600.
                if (NumericUtil.TryParse(value, out intervalSecond) == false)
                {
                    ArtLog.E("inavlid input interval " + value);
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }
                intervalSecond = intervalSecond * 60;

                Tizen.Applications.AppControl slideshowAppControl = new Tizen.Applications.AppControl
                {
                    ApplicationId = Config.Define.ApplicationID.ArtApp,
                };
                slideshowAppControl.ExtraData.Add("mode", "slideshow");
                // A sub-category, when given, takes priority over the category as the launch
                // target, although only the category was checked above.
                slideshowAppControl.ExtraData.Add("categoryid", string.IsNullOrEmpty(subCategoryID) ? categoryID : subCategoryID);
                slideshowAppControl.ExtraData.Add("interval", intervalSecond.ToString());
                slideshowAppControl.ExtraData.Add("type", type);
                slideshowAppControl.ExtraData.Add("mobileResponse", sendMessage);

                Tizen.Applications.AppControl.SendLaunchRequest(slideshowAppControl);
                ArtLog.I("-");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                return;
            }
        }

        public override string ToString()
        {
            return "MobileSetSlideshowStatusCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
