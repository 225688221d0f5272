/*
 * Answers a mobile request that sent a list of images. It only checks that the request has a
 * content_list key. The response and the image-list broadcast are built from the ContentInfo items
 * held by the ContentSharingControl given at construction, each entry giving the content ID, both
 * mattes and the size.
 */
using System;
using System.Threading;
using Tizen.TV.UIFW;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSendImageListCommand : MobileArtCommandBase
    {
        private ContentSharingControl coss;
        internal MobileSendImageListCommand(string data, ContentSharingControl coss) : base(data)
        {
            this.coss = coss;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSendImageListCommand Execute");
            try
            {
                // RemoveCoss is called before parsing, so it runs even when the JSON is invalid.
                IoTServerControl.Instance.RemoveCoss(RequestID);

                var json = Newtonsoft.Json.Linq.JObject.Parse(Data);
                if (json["content_list"] == null)
                {
                    ArtLog.E("ContentList is null");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }

                var contentIDList = new Newtonsoft.Json.Linq.JArray();
                foreach (ContentInfo ci in coss.ContentInfoList)
                {
                    ArtLog.E("ContentID: " + ci.ContentID);
                    var contentJson = new Newtonsoft.Json.Linq.JObject
                    {
                        ["content_id"] = ci.ContentID,
                        ["matte_id"] = ci.MatteID,
                        ["portrait_matte_id"] = ci.PortraitMatteID,
                        ["width"] = ci.Width,
                        ["height"] = ci.Height
                    };

                    contentIDList.Add(contentJson);
                }

                var oJson = GetCommonResponse();
                // The array is stored as its JSON text, so content_list in the response is a
                // string holding an array, not a nested array.
                oJson["content_list"] = contentIDList.ToString();

                var sendMessage = oJson.ToString();
                ArtLog.I("MobileSendImageListCommand Execute - sendMessage : " + sendMessage);
                IoTServerControl.Instance.Send(sendMessage);
                IoTServerControl.Instance.SendBroadcast(
                    MobileBroadcastEvent.GetBroadcastImageListAdded(coss.ContentInfoList));
            }
            catch (Exception e)
            {
                // Exceptions are only logged; no error response is sent.
                ArtLog.E(e.ToString());
            }
        }

        public override string ToString()
        {
            return "MobileSendImageListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
