/*
 * Fetches the billing country settings and keeps the rsp.result and rsp.currency_smbl_pos values
 * as text in Result and CurrencySymbolPosition.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetBillingCountry : ServerSyncBase
    {
        public string Result { get; set; }
        public string CurrencySymbolPosition { get; set; } = string.Empty;

        public ServerGetBillingCountry()
        {
            this.Result = string.Empty;
            this.API = ServerDefine.APIName.BillingCountries;
            this.Param = GetDefaultParam();
        }

        public override bool ParseData(JObject jo)
        {
            // Result is cleared first, so if rsp is missing, the indexing below throws and
            // ParseData returns false with Result empty. A missing key instead gives null through
            // ?. and returns true. CurrencySymbolPosition is not cleared.
            this.Result = string.Empty;
            try
            {
                ArtLog.E(this.RawData ?? "");
                this.Result = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.BillingCountry.Result]?.ToString();
                this.CurrencySymbolPosition = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.BillingCountry.CurrencySymbolPosition]?.ToString();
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
