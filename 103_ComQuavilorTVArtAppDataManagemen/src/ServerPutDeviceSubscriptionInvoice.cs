/*
 * Prepares a PUT request that reports an invoice ID for the device's subscription. The device is
 * identified by the second DUID value read from CurlManager. The body is JSON, query parameters
 * are cleared, and the reply is accepted without being inspected.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using Tizen.TV.Network.Curl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPutDeviceSubscriptionInvoice : ServerSyncBase
    {
        public object SSOUtil { get; }

        public ServerPutDeviceSubscriptionInvoice(string invoiceID)
        {
            API = ServerDefine.APIName.DeviceSubscriptionInvoice;

            Param = null;

            ClientID = ServerDefine.AppServiceID;

            CurlManager.GetDUIDValue(out StringBuilder _, out StringBuilder sWDUID);

            SubscriptionInvoiceBody body = new SubscriptionInvoiceBody()
            {
                swduid = sWDUID.ToString(),
                invoice_id = invoiceID,
            };

            Method = ServerDefine.APIMethod.PUT;
            Body = JsonConvert.SerializeObject(body);

            ArtLog.I.Invoke("API: " + API + ", swduid:" + sWDUID.ToString() + ", invoiceID:" + invoiceID + ", Body :" + Body);
        }

        /// <summary>
        /// Logs the request body and the raw reply and reports success without reading jo, so any
        /// reply that reaches this method counts as accepted.
        /// </summary>
        public override bool ParseData(JObject jo)
        {
            ArtLog.E.Invoke("rsp status ok API: " + API + ", Body: " + Body + ", " + RawData);
            return true;
        }

        /// <summary>
        /// Has no JsonProperty attributes, so Json.NET writes the property names as keys, for
        /// example {"swduid":"…","invoice_id":"…"}.
        /// </summary>
        private class SubscriptionInvoiceBody
        {
            public string swduid { get; set; }
            public string invoice_id { get; set; }
        }
    }
}
