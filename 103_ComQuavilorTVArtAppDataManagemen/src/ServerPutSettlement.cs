/*
 * Prepares a PUT request that reports a settlement event for a content item. The endpoint is
 * chosen from the given SettlementStatus. The JSON body carries content, provider and category IDs
 * plus the device's country and year. The status is also exposed through the SettlementStatus
 * property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPutSettlement : ServerSyncBase
    {
        /// <summary>
        /// These are suffixes appended to the base Settlement API name to pick the endpoint for
        /// each status.
        /// </summary>
        internal static readonly string SettlementStatusStart = "start";
        internal static readonly string SettlementStatusEnd = "end";
        internal static readonly string SettlementStatusPreview = "preview";

        public SettlementStatus SettlementStatus { get; set; }

        public ServerPutSettlement(SettlementStatus status, string contentID, string CPID, string categoryID, string subCategoryID)
        {
            SettlementStatus = status;
            API = ServerDefine.APIName.Settlement;
            // For example, SettlementStatus.End yields APIName.Settlement + "end" and Start maps
            // to "start"; every other value, Preview included, falls through to "preview".
            switch (status)
            {
                case SettlementStatus.Start:
                    API += SettlementStatusStart;
                    break;
                case SettlementStatus.End:
                    API += SettlementStatusEnd;
                    break;
                default:
                    API += SettlementStatusPreview;
                    break;
            }
            ArtLog.I.Invoke("API: " + API);

            Param = null;

            // Serialized with the property names as JSON keys; year comes from the base class
            // GetYear.
            SettlementBody body = new SettlementBody()
            {
                contentid = contentID,
                cpid = CPID,
                country = VconfKeyUtil.GetCountryCode(),
                year = GetYear(),
                category_id = categoryID,
                sub_ctg_id = subCategoryID
            };

            Method = ServerDefine.APIMethod.PUT;
            Body = JsonConvert.SerializeObject(body);
            ArtLog.I.Invoke("Body " + Body);
        }

        /// <summary>
        /// Any reply that reaches this method is treated as success, and jo is not read.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            ArtLog.I.Invoke("rsp status ok API: " + API + ", Body: " + Body);
            return true;
        }


        private class SettlementBody
        {
            public string contentid { get; set; }
            public string cpid { get; set; }
            public string country { get; set; }
            public string year { get; set; }
            public string category_id { get; set; }
            public string sub_ctg_id { get; set; }
        }
    }
}
