/*
 * Asks for the device's subscription status and stores the update date and subscribed flag as
 * strings. ParseData logs the raw response first and returns false only if reading throws.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetDeviceSubscriptionStatus : ServerSyncBase
    {
        public string UpdateDate { get; set; }
        /// <summary>
        /// Kept as response text, not converted to a bool.
        /// </summary>
        public string IsSubscribed { get; set; }

        public ServerGetDeviceSubscriptionStatus()
        {
            this.API = ServerDefine.APIName.DeviceSubscriptionStatus;
            // This API gets no request parameters: Param is explicitly null rather than the
            // defaults.
            this.Param = null;
            this.ClientID = ServerDefine.AppServiceID;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E("RawData: " + RawData);

                this.UpdateDate = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.DeviceSubscrptionStatus.UpdateDate]?.ToString();
                this.IsSubscribed = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.DeviceSubscrptionStatus.IsSubscribed]?.ToString();

                ArtLog.I("UpdateDate: " + this.UpdateDate +
                         ", IsSubscribed: " + this.IsSubscribed);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            return true;
        }
    }
}
