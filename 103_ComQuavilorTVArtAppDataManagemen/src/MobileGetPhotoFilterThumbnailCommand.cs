/*
 * Serves photo-filter preview images to the mobile client in two steps. Execute parses the
 * FilterIDList from the request and rejects it if it is unparsable or empty. It then sends the
 * common response carrying the connection info at once. After that it maps each requested filter
 * ID to a bundled webp thumbnail path and hands the matched IDs and paths to the content-sharing
 * control. A failure in that hand-off sends a SYSTEM_FAIL error after the success response has
 * already gone out.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Multimedia.Aifw.Core;
using static Com.Quavilor.TV.ArtApp.DataManagement.IoTServerControl;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetPhotoFilterThumbnailCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Connection info supplied by the caller, passed on unchanged in the ConnectionInfo field
        /// of the first response.
        /// </summary>
        private readonly string d2dInfo;
        /// <summary>
        /// The sharing control that carries the actual thumbnail files once the response has been
        /// sent.
        /// </summary>
        private ContentSharingControl coss;
        internal MobileGetPhotoFilterThumbnailCommand(string data, string d2dInfo, ContentSharingControl coss) : base(data)
        {
            this.d2dInfo = d2dInfo;
            this.coss = coss;
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetPhotoFilterThumbnailCommand Execute");
            JArray requestFilterIDList = null;

            try {
                ArtLog.I("Message Received data " + Data);
                JObject jsonObj = JObject.Parse(Data);
                // The field may hold an array or its JSON text, since both are read back through
                // ToString. A missing key passes null to JArray.Parse, which throws, so the
                // request ends as REQUEST_PARSE_FAIL.
                requestFilterIDList = JArray.Parse(jsonObj[MobileDefine.RequestDataKey.FilterIDList]?.ToString());
            } catch (Exception ex) {
                ArtLog.E(ex.ToString());
                IoTServerControl.Instance.SendError(MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            // An empty array ends the request with INVALID_PARAMETER.
            if (requestFilterIDList == null || requestFilterIDList.Count == 0) {
                ArtLog.E("error return! content is null");
                IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // Create common response
            JObject root = GetCommonResponse();
            // The client gets the connection info before any file transfer begins.
            root[MobileDefine.ResponseDataKey.ConnectionInfo] = d2dInfo;

            string sendMessage = root.ToString();
            ArtLog.I("MobileGetPhotoFilterThumbnailCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);

            List<string> resultList = new List<string>();
            List<string> thumbnailList = new List<string>();

            // Keys are the enum names returned by the filter-list command, so the IDs a client got
            // from that list resolve here.
            Dictionary<string, string> filterThumbnailDic = new Dictionary<string, string>
            {

                [StyleTransferTargetStyle.Lifestyle_None.ToString()] = "lifestyle_style_photo_filter_none.webp",
                [StyleTransferTargetStyle.Lifestyle_Aqua.ToString()] = "lifestyle_style_photo_filter_aqua.webp",
                [StyleTransferTargetStyle.Lifestyle_ArtDeco.ToString()] = "lifestyle_style_photo_filter_artdeco.webp",
                [StyleTransferTargetStyle.Lifestyle_Ink.ToString()] = "lifestyle_style_photo_filter_ink.webp",
                [StyleTransferTargetStyle.Lifestyle_Wash.ToString()] = "lifestyle_style_photo_filter_wash.webp",
                [StyleTransferTargetStyle.Lifestyle_Pastels.ToString()] = "lifestyle_style_photo_filter_pastels.webp",
                [StyleTransferTargetStyle.Lifestyle_Fauve.ToString()] = "lifestyle_style_photo_filter_fauve.webp"
            };

            foreach (JToken item in requestFilterIDList) {
                string itemFilterID = item[MobileDefine.ResponseDataKey.FilterID]?.ToString();
                // IDs with no thumbnail are skipped without an error, so a request that matches
                // nothing still reaches Send with empty lists.
                bool ret = filterThumbnailDic.TryGetValue(itemFilterID, out string fileName);
                if (ret) {
                    string imagePath = Config.GetResourcePath("art/style/" + fileName);
                    ArtLog.E("filterID: " + itemFilterID + " , path : " + imagePath);
                    // Both lists grow together, so index i of resultList names the filter whose
                    // image is at index i of thumbnailList.
                    resultList.Add(itemFilterID);
                    thumbnailList.Add(imagePath);
                }
            }
            // If the transfer fails, an error follows the success response that was already sent
            // for this request ID.
            if (!coss.Send(resultList, thumbnailList)) {
                ArtLog.E("error return! content is null");
                IoTServerControl.Instance.SendError(MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }
        }

        public override string ToString()
        {
            return "MobileGetThumbnailCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
