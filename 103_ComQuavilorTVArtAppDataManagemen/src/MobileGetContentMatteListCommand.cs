/*
 * Handles a mobile request for the matte settings of every content item in one category. Execute
 * parses the request JSON for a category and an optional subcategory, then reads that category's
 * contents from DataContent. It answers with the common response plus a list of content ID, matte
 * and portrait matte entries. Parse failures, a missing category and database failures each go
 * back through SendError as their own error code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Multimedia.Aifw.Core;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.IoTServerControl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetContentMatteListCommand : MobileArtCommandBase
    {
        public MobileGetContentMatteListCommand(string data) : base(data)
        {

        }

        public override void Execute()
        {
            ArtLog.I("MobileGetContentMatteListCommand Execute");
            string categoryID = string.Empty;
            string subCategoryID = string.Empty;
            try {
                ArtLog.I("Message Received data " + Data);
                JObject jsonObj = JObject.Parse(Data);
                // A missing key leaves the value null through the null-conditional ToString, so
                // absence is caught by the empty check below rather than by the catch.
                categoryID = jsonObj[MobileDefine.ResponseDataKey.CategoryID]?.ToString();
                subCategoryID = jsonObj[MobileDefine.ResponseDataKey.SubCategoryID]?.ToString();
            } catch (Exception ex) {
                ArtLog.E(ex.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            // Only the category is required; an empty or absent subcategory is allowed.
            if (string.IsNullOrEmpty(categoryID)) {
                ArtLog.E("value error");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // A subcategory narrows the lookup when present: category "A" with subcategory "A1"
            // queries "A1", while category "A" alone queries "A".
            string getCategoryID = string.IsNullOrEmpty(subCategoryID) ? categoryID : subCategoryID;
            ArtLog.I("getCategoryID :" + getCategoryID);
            bool ret = DataContent.Instance.GetContentList(out List<Content> contents, getCategoryID);
            if (!ret) {
                ArtLog.E("GetContentList return false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.DB_ERROR, RequestID, Data);
                return;
            }
            // Create common response
            JObject root = GetCommonResponse();

            // Make content list
            JArray contentList = new JArray();
            foreach (Content content in contents) {
                // Each entry carries the landscape matte under MatteID and the portrait matte
                // under PortraitMatteID.
                JObject jObject = new JObject { { MobileDefine.ResponseDataKey.ContentID, content.ContentID }, { MobileDefine.ResponseDataKey.MatteID, content.MatteType }, { MobileDefine.ResponseDataKey.PortraitMatteID, content.PortraitMatteType } };
                contentList.Add(jObject);
            }

            // The array is stored as its JSON text, so the client receives a string field that it
            // must parse again, not a nested array.
            root[MobileDefine.ResponseDataKey.ContentMatteList] = contentList.ToString();

            string sendMessage = root.ToString();
            ArtLog.I("MobileGetContentMatteListCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileGetContentMatteListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
