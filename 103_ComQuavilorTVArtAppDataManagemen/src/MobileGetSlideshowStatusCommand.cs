/*
 * Reports slideshow status to the mobile client. Execute reads the valid full-screen state and the
 * slideshow interval from DataFullScreen. When the screen is not in a slideshow, it sends "off"
 * with every other field empty. Otherwise it loads the slideshow category's contents and category
 * record, resolves the category and subcategory IDs, and returns the interval in minutes, the
 * shuffle type, the current content and a serialized list of per-content details. A failed lookup
 * sends INVALID_PARAMETER or DB_ERROR and stops.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using static Com.Quavilor.TV.ArtApp.DataManagement.IoTServerControl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetSlideshowStatusCommand : MobileArtCommandBase
    {
        public MobileGetSlideshowStatusCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetSlideshowStatusCommand Execute");
            // Without a valid full-screen state nothing can be reported, and this command answers
            // with INVALID_PARAMETER.
            bool result = DataFullScreen.Instance.GetValidFullScreenInfo(out SaveFullScreen fsInfo, out _);
            if (!result) {
                ArtLog.E("GetFullScreenInfo retrun false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // The interval comes back in seconds and is converted only on the slideshow path
            // below.
            DataFullScreen.Instance.GetSlideShowInterval(out int intervalSeconds);

            ArtLog.I($"Type:{fsInfo.Type},interval : {intervalSeconds}");

            // Single-artwork full-screen mode still counts as success: the reply has Value "off"
            // and empty strings for the other fields.
            if (!fsInfo.IsSlideShowType()) {
                // FullScreen mode
                ArtLog.E("current fullscreen Type is ArtFullScreenType.FullScreen");
                JObject fsRoot = GetCommonResponse();
                fsRoot[MobileDefine.ResponseDataKey.Value] = "off";
                fsRoot[MobileDefine.ResponseDataKey.CategoryID] = string.Empty;
                fsRoot[MobileDefine.ResponseDataKey.SubCategoryID] = string.Empty;
                fsRoot[MobileDefine.ResponseDataKey.CurrentContentID] = string.Empty;
                fsRoot[MobileDefine.ResponseDataKey.Type] = string.Empty;
                fsRoot[MobileDefine.ResponseDataKey.ContentList] = string.Empty;
                // JsonConvert writes the object as compact JSON, unlike the indented text that
                // JObject.ToString produces.
                string fsMessage = JsonConvert.SerializeObject(fsRoot);

                ArtLog.I("MobileGetSlideshowStatusCommand Execute - emptyMessage send : " + fsMessage);
                IoTServerControl.Instance.Send(fsMessage);
                return;
            }

            //SS mode
            string categoryId = fsInfo.Category?.CategoryID;
            string subCategoryId = string.Empty;
            string matteId = string.Empty;
            // The slideshow type is read before the branch because the Type field is filled on
            // both slideshow outcomes.
            DataFullScreen.Instance.GetSlideShowType(out SlideShowType type);

            var contentList = new JArray();
            if (!string.IsNullOrEmpty(categoryId)) {
                // Integer division truncates the interval: 90 seconds becomes 1 minute and 30
                // seconds becomes 0.
                intervalSeconds = intervalSeconds / 60; // unit type : second -> minute
                bool ret = DataContent.Instance.GetContentList(out List<Content> contents, categoryId);
                if (!ret) {
                    ArtLog.E("GetContentList false");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.DB_ERROR, RequestID, Data);
                    return;
                }
                ret = DataCategory.Instance.GetCategoryItem(out Category category, categoryId);
                // A failed lookup or a category reporting zero contents is treated as a database
                // error. A successful lookup that returns a null category passes this check.
                if (!ret || (ret && category?.NumOfContent == 0)) {
                    ArtLog.E($"{ret} : GetCategoryItem fail or category NumOfContent is 0");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.DB_ERROR, RequestID, Data);
                    return;
                }
                // The category record replaces categoryId with its resolved value and also
                // supplies subCategoryId, and both are copied into each content entry below.
                DataCategory.Instance.GetCategoryAndSubCategoryID(out categoryId, out subCategoryId, out matteId, category);

                foreach (Content content in contents) {
                    // Each entry adds the image width and height to the content and matte IDs.
                    JObject jObject = new JObject {
                        { MobileDefine.ResponseDataKey.ContentID, content.ContentID },
                        { MobileDefine.ResponseDataKey.CategoryID, categoryId },
                        { MobileDefine.ResponseDataKey.SubCategoryID, subCategoryId },
                        { MobileDefine.ResponseDataKey.MatteID, content.MatteType },
                        { MobileDefine.ResponseDataKey.PortraitMatteID, content.PortraitMatteType },
                        { MobileDefine.ResponseDataKey.Width, content.ImageWidth },
                        { MobileDefine.ResponseDataKey.Height, content.ImageHeight }
                    };
                    contentList.Add(jObject);
                }
            }

            // Create common response
            JObject root = GetCommonResponse();

            // A non-empty category sends the whole-minute interval as a string, for example "1";
            // an empty one sends "off".
            root[MobileDefine.ResponseDataKey.Value] = string.IsNullOrEmpty(categoryId) ? "off" : intervalSeconds.ToString();
            root[MobileDefine.ResponseDataKey.CategoryID] = categoryId;
            root[MobileDefine.ResponseDataKey.SubCategoryID] = subCategoryId;
            root[MobileDefine.ResponseDataKey.CurrentContentID] = string.IsNullOrEmpty(categoryId) ? string.Empty : fsInfo.Content?.ContentID;
            // Only SlideShowType.Random is reported as "shuffleslideshow", and every other type is
            // reported as "slideshow".
            root[MobileDefine.ResponseDataKey.Type] = type == SlideShowType.Random ? "shuffleslideshow" : "slideshow";
            // The content list is embedded as a JSON string, so the client parses this field
            // again.
            root[MobileDefine.ResponseDataKey.ContentList] = string.IsNullOrEmpty(categoryId) ? string.Empty : JsonConvert.SerializeObject(contentList);

            string sendMessage = JsonConvert.SerializeObject(root);

            ArtLog.I("MobileGetSlideshowStatusCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileGetSlideshowStatusCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
