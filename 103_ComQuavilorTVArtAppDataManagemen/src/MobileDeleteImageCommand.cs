/*
 * Handles a mobile request to delete images. Execute parses the request JSON and passes it to
 * DeleteImageList, which resolves every listed content ID through DataContent before anything is
 * deleted, then deletes them all as one list. On success it notifies the UI through
 * DataEventManager and then sends the common response, echoing the requested list, through
 * IoTServerControl. Every failure path instead sends an error carrying RequestID and the raw Data.
 */
using System;

using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileDeleteImageCommand : MobileArtCommandBase
    {
        public MobileDeleteImageCommand(string data)
            : base(data)
        {
        }

        override public void Execute()
        {
            ArtLog.I("MobileDeleteImageCommand Execute");
            ArtLog.I("Message Received data " + Data);
            // Parsing happens outside DeleteImageList's try block, so malformed Data raises from
            // Execute instead of producing an error response.
            var jo = JObject.Parse(Data);
            DeleteImageList(jo);
        }

        override public string ToString()
        {
            return "MobileDeleteImageCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }

        private void SendResponse()
        {
        }

        /// <summary>
        /// Resolves one ID to its Content and appends it. A null or empty ID, or one DataContent
        /// cannot find, leaves the list unchanged and returns false.
        /// </summary>
        private bool AddDeleteContentList(string contentID, ref List<Content> contentList)
        {
            Content content;
            if( string.IsNullOrEmpty(contentID) || !DataContent.Instance.GetContentItem(out content, contentID))
            {
                ArtLog.E("TEMPORARILY_UNAVAILABLE contentID " + contentID);
                return false;
            }
            contentList.Add(content);
            return true;
        }

        private void SendEventToUI()
        {
            var message = new DataEventMessage();
            ArtLog.I("SendEvent [DataUpdated] UpdateList");
            message.AddItem("mode", DataUpdatedMode.UpdateList);
            // Only the "MY-C0002" category is reported as updated, with mode UpdateList.
            message.AddItem("categoryID", "MY-C0002");
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());
        }

        private void DeleteImageList(JObject jo)
        {
            try
            {
                // check param
                if (jo["content_id_list"] == null)
                {
                    ArtLog.E("ContentIDList is null");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }

                // check delete items
                var contentList = new List<Content>();
                // Validation is all-or-nothing: the first unresolvable ID stops here before any
                // deletion, and this includes an item without content_id. An empty array passes
                // with an empty list.
                foreach (var item in jo["content_id_list"])
                {
                    string contentID = item["content_id"]?.ToString();
                    if (!AddDeleteContentList(contentID, ref contentList))
                    {
                        ArtLog.E("fail AddDeleteContentList contentID " + contentID);
                        IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                        return;
                    }
                }

                // delete image
                if (!DataContent.Instance.DeleteMyPhotoContentList(contentList))
                {
                    ArtLog.E("TEMPORARILY_UNAVAILABLE contentList ");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                    return;
                }

                // send event
                ArtLog.I("SendEvent [DataUpdated][deleteList] " + jo["content_id_list"]?.ToString());
                // The UI event goes out before the response and only after
                // DeleteMyPhotoContentList reports success.
                SendEventToUI();

                // make response
                var jsonRespond = GetCommonResponse();
                // The list was checked non-null above. It is stored as its JSON text, so this
                // response field is a string, not an array.
                jsonRespond["content_id_list"] = jo["content_id_list"]?.ToString();
                string sendMessage = jsonRespond.ToString();
                ArtLog.I($"MobileDeleteImageCommand Execute - sendMessage : {sendMessage}");
                IoTServerControl.Instance.Send(sendMessage);
            }
            catch (Exception ex)
            {
                // Any exception inside the try, such as indexing an item that is not an object, is
                // logged and reported as TEMPORARILY_UNAVAILABLE.
                ArtLog.E($"{ex}");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
            }
        }
    }
}
