/*
 * Resolves the thumbnails for a list of requested content IDs, announces them to the mobile side,
 * then hands the thumbnail files to the ContentSharingControl for transfer. Execute parses the
 * request and checks that content_id_list is present. SendThumbnail looks up each ID in
 * DataContent and stops with SYSTEM_FAIL at the first unknown ID or missing small thumbnail.
 * Otherwise it builds one reply listing every content ID with its file type, plus the d2dInfo
 * connection data. That reply is sent before coss.Send receives parallel lists of IDs and paths.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Holds the values SendThumbnail needs for one content item: the ID and file type that go into
    /// the reply, and the small thumbnail path that goes to coss.
    /// </summary>
    public struct ThumbnailInfo
    {
        public string ContentID { get; set; }
        public string FileType { get; set; }
        public string ThumbnailPath { get; set; }
    }

    /// <summary>
    /// MobileGetThumbnail class
    /// </summary>
    internal class MobileGetThumbnailCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Connection data that is placed verbatim in the reply's conn_info field.
        /// </summary>
        private readonly string d2dInfo;
        private ContentSharingControl coss;

        internal MobileGetThumbnailCommand(string data, string d2dInfo, ContentSharingControl coss) : base(data)
        {
            this.d2dInfo = d2dInfo;
            this.coss = coss;
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetThumbnailCommand Execute");

            var request = string.Empty;
            var contentIDList = string.Empty;

            try
            {
                ArtLog.I("Message Received data " + this.Data);
                JObject jo = JObject.Parse(this.Data);
                request = jo["request"]?.ToString();

                // Only the key's presence is checked here. Any exception thrown later in
                // SendThumbnail is also caught below and reported as REQUEST_PARSE_FAIL.
                if (jo["content_id_list"] == null)
                {
                    ArtLog.E("ContentIDList is null");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }

                SendThumbnail(jo);
            }
            catch (Exception e) 
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }
        }

        private void SendThumbnail(JObject jo)
        {
            List<ThumbnailInfo> list = new List<ThumbnailInfo>();

            // Get Thumbnail info.
            foreach (var item in jo["content_id_list"])
            {
                var contentID = item["content_id"]?.ToString();
                ArtLog.E("contentID : " + contentID);

                Content content;
                // Validation is all-or-nothing: one bad entry aborts the whole request before
                // anything is sent, even if earlier entries resolved.
                if (string.IsNullOrEmpty(contentID) || !DataContent.Instance.GetContentItem(out content, contentID))
                {
                    ArtLog.E("error return!");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                    return;
                }

                if (content == null || string.IsNullOrEmpty(content.SmallThumbnailPath))
                {
                    ArtLog.E("error return! content is null");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                    return;
                }

                ThumbnailInfo tmpInfo = new ThumbnailInfo
                {
                    ContentID = contentID,
                    FileType = content.FileType,
                    ThumbnailPath = content.SmallThumbnailPath,
                };

                list.Add(tmpInfo);
            }

            // Send Thumbnail Path For D2D share
            List<string> contentIDList = new List<string>();
            List<string> pathList = new List<string>();
            JArray contentArray = new JArray();

            foreach (var info in list)
            {
                ArtLog.E("ContentID: " + info.ContentID);
                JObject contentInfo = new JObject() 
                { 
                    ["content_id"] = info.ContentID, 
                    ["file_type"] = info.FileType };
                contentArray.Add(contentInfo);
                contentIDList.Add(info.ContentID);
                pathList.Add(info.ThumbnailPath);
            }

            JObject messageJson = GetCommonResponse();
            // The top-level content_id and file_type repeat the first entry. The full list goes in
            // content_list as serialized JSON text, not as a nested array.
            messageJson["content_id"] = list[0].ContentID;
            messageJson["file_type"] = list[0].FileType;
            messageJson["content_list"] = contentArray.ToString();
            messageJson["conn_info"] = d2dInfo;

            string sendMessage = messageJson.ToString();
            ArtLog.I("MobileGetThumbnailCommand Execute - sendMessage : " + sendMessage);

            // Send Thumbnail
            IoTServerControl.Instance.Send(sendMessage);

            // contentIDList and pathList are filled in the same loop, so entry i of one matches
            // entry i of the other. A false return sends SYSTEM_FAIL after the response above has
            // already gone out.
            if (!coss.Send(contentIDList, pathList))
            {
                ArtLog.E("error return!");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }
        }

        public override string ToString()
        {
            return "MobileGetThumbnailCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
