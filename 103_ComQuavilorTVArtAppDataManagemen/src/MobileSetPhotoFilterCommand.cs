/*
 * Handles a mobile request that applies a filter to a photo. Execute reads "content_id" and
 * "filter_id" from the JSON in Data, checks that the content exists, then queues a
 * DataSetPhotoFilterCommand through DataManager.QuickRequestCommand. The reply is not sent
 * directly: its text is prepared first and handed to DataUtil.LaunchWithContent once the queued
 * command reports success. A failure reports DB_ERROR.
 */
using Com.Quavilor.TV.ArtApp;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetPhotoFilterCommand : MobileArtCommandBase
    {
        private string contentID;
        private string filterID;

        public MobileSetPhotoFilterCommand(string data) : base(data)
        {
            contentID = string.Empty;
            filterID = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetPhotoFilterCommand Execute");

            try
            {
                ArtLog.I("Message Received data " + Data);
                Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(Data);
                contentID = jsonData["content_id"]?.ToString();
                this.filterID = jsonData["filter_id"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            // Both IDs must be non-empty and the content must be found in DataContent. The found
            // item itself is not used, so this is only an existence check, and any miss yields
            // TEMPORARILY_UNAVAILABLE.
            if (string.IsNullOrEmpty(contentID) || string.IsNullOrEmpty(filterID) || false == DataContent.Instance.GetContentItem(out Content contentItem, contentID))
            {
                ArtLog.E("TEMPORARILY_UNAVAILABLEl");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                return;
            }

            Newtonsoft.Json.Linq.JObject jsonObject = GetCommonResponse();
            jsonObject["content_id"] = contentID;
            string sendMessage = jsonObject.ToString();
            ArtLog.I("MobileSetPhotoFilterCommand Execute - sendMessage : " + sendMessage);
            DataManager.Instance.QuickRequestCommand(new DataSetPhotoFilterCommand(contentID, filterID), (state) => {
                ArtLog.E(string.Format("result : {0}" , state));
                // The callback state is cast to bool, so it must be a boxed bool. On success the
                // photo is opened under the C_MYPHOTOS category with the prepared reply.
                if ((bool)state)
                {
                    DataCategory.Instance.GetCategoryIDByType("C_MYPHOTOS", out string categoryID);
                    DataUtil.LaunchWithContent(contentID, categoryID, sendMessage);
                }
                else
                {
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.DB_ERROR, RequestID, Data);
                }
            },false);           
        }

        public override string ToString()
        {
            return "MobileSetPhotoFilterCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
