/*
 * Answers a content-list request by appending one JSON object per listed content to a shared
 * array, then sending that array's JSON text as "content_list" on the common response. Execute
 * picks the sources from category_id. GetContentList reads a category's contents from DataContent,
 * while GetRecentContentList reads the IDs under "MY-C0008" and resolves each through DataRecent.
 * Both helpers skip Invalid and Progressing contents. Ambient contents get only a content_type;
 * other contents also get matte, size and date fields.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetContentListCommand : MobileArtCommandBase
    {
        public MobileGetContentListCommand(string data)
            : base(data)
        {
        }

        override public void Execute()
        {
            ArtLog.I("MobileGetContentListCommand Execute");

            JObject jo = JObject.Parse(Data);
            string categoryID = jo["category_id"]?.ToString();
            ArtLog.E("categoryID : " + categoryID);
            var jsonContentList = new JArray();
            // With no category_id, recent entries come first, then "MY-C0002", "MY-C0004" and
            // "MY-C0001" in that order. Entries are not deduplicated across these calls.
            if (string.IsNullOrEmpty(categoryID))
            {
                GetRecentContentList(false, ref jsonContentList);
                GetContentList("MY-C0002", ref jsonContentList);
                GetContentList("MY-C0004", ref jsonContentList);
                GetContentList("MY-C0001", ref jsonContentList);
            }
            else
            {
                // Asking for "MY-C0008" directly lists recents with each entry's own affiliation
                // as category_id. The default listing above labels them "MY-C0008" instead.
                if (categoryID == "MY-C0008")
                {
                    GetRecentContentList(true, ref jsonContentList);
                }
                else
                {
                    GetContentList(categoryID, ref jsonContentList);
                }
            }

            var jsonRespond = GetCommonResponse();
            // Stored as JSON text, so content_list is a string field; an empty result still sends
            // "[]" as text.
            jsonRespond["content_list"] = jsonContentList.ToString();

            string sendMessage = jsonRespond.ToString();
            ArtLog.I($"Execute - sendMessage : {sendMessage}");
            IoTServerControl.Instance.Send(sendMessage);
        }

        override public string ToString()
        {
            return "MobileGetContentListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        /// <summary>
        /// Appends to the caller's array, so results from several calls keep call order. It always
        /// returns true, and Execute ignores the result.
        /// </summary>
        private bool GetContentList(string categoryID, ref JArray jsonContentList)
        {
            List<Content> contentList;
            DataContent.Instance.GetContentList(out contentList, categoryID);

            foreach (var content in contentList)
            {
                // SetAPI(progressing content)에서 조회된 데이터는 file이 만들어지고 있는 중일수 있으므로 조회되지 않도록 함.
                // 다른 API에서는 progressing content가 필요할수 있으므로 조회하는 것으로 함.
                if (content.ContentType != ContentDefine.ContentType.Progressing && 
                    content.ContentType != ContentDefine.ContentType.Invalid)
                {
                    ArtLog.E($"categoryID: {categoryID}, ContentID: {content.ContentID}, {content.ContentType}");
                    // Plain category entries are always marked slideshow "false"; only recent
                    // entries can be "true".
                    JObject jsonContent = new JObject
                        {
                            { "content_id", content.ContentID },
                            { "category_id", categoryID },
                            { "slideshow", "false" },
                        };

                    if (content.IsAmbientContentType())
                    {
                        jsonContent.Add("content_type", "ambient");
                    }
                    else
                    {
                        jsonContent.Add("matte_id", content.MatteType);
                        jsonContent.Add("portrait_matte_id", content.PortraitMatteType);
                        jsonContent.Add("width", content.ImageWidth);
                        jsonContent.Add("height", content.ImageHeight);
                        jsonContent.Add("image_date", content.ImagePhotoDate);
                        jsonContent.Add("content_type", content.ContentType.ToString().ToLowerInvariant());
                    }

                    jsonContentList.Add(jsonContent);
                }
            }

            ArtLog.I(jsonContentList.ToString());
            return true;
        }

        /// <summary>
        /// Resolves each recent ID through DataRecent. An ID is skipped if the lookup fails, if the
        /// recent or its Content is null, or if the content is Invalid or Progressing.
        /// isNeedSlideshowCategoryID chooses between the recent's AffiliationID and the literal
        /// "MY-C0008" for category_id.
        /// </summary>
        private bool GetRecentContentList(bool isNeedSlideshowCategoryID, ref JArray jsonContentList)
        {
            List<String> recentList;
            // This overload yields ID strings rather than Content objects for the recent category.
            DataContent.Instance.GetContentList(out recentList, "MY-C0008");

            foreach (var id in recentList)
            {
                Recent recent;
                if (DataRecent.Instance.GetRecentItemByID(out recent, id))
                {
                    if (recent != null && recent.Content != null)
                    {
                        if (recent.Content.ContentType != ContentDefine.ContentType.Invalid &&
                            recent.Content.ContentType != ContentDefine.ContentType.Progressing)
                        {
                            ArtLog.E($"categoryID: {recent.AffiliationID}, ContentID: {recent.Content.ContentID}, {recent.Content.ContentType}");
                            // slideshow is "true" only when IsSlideShowType holds for the recent
                            // entry.
                            JObject jsonContent = new JObject
                            {
                                { "content_id", recent.Content.ContentID },
                                { "category_id", isNeedSlideshowCategoryID ? recent.AffiliationID : "MY-C0008" },
                                { "slideshow", recent.IsSlideShowType() ? "true" : "false" },
                            };

                            if (recent.Content.IsAmbientContentType())
                            {
                                jsonContent.Add("content_type", "ambient");
                            }
                            else
                            {
                                jsonContent.Add("matte_id", recent.Content.MatteType);
                                jsonContent.Add("portrait_matte_id", recent.Content.PortraitMatteType);
                                jsonContent.Add("width", recent.Content.ImageWidth);
                                jsonContent.Add("height", recent.Content.ImageHeight);
                                jsonContent.Add("image_date", recent.Content.ImagePhotoDate);
                                jsonContent.Add("content_type", recent.Content.ContentType.ToString().ToLowerInvariant());
                            }

                            jsonContentList.Add(jsonContent);
                        }
                    }
                }
            }
            ArtLog.I(jsonContentList.ToString());
            return true;
        }
    }
}
