/*
 * Redeems a coupon by POSTing its issue ID and coupon ID, along with the country and the year,
 * under the app service client ID. ParseData reads the result code, result and details strings
 * from the RSP object. A true return means only that the response was read, because the result
 * values are not checked here.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerPostCouponRedeem : ServerSyncBase
    {
        public string ResultCode { get; set; }
        public string Result { get; set; }
        public string Details { get; set; }

        public ServerPostCouponRedeem(string couponIssueID, string couponID)
        {
            API = ServerDefine.APIName.CouponRedeem;
            ArtLog.I("API: " + API);
            Param = new Dictionary<string, string>()
            {
                [ServerDefine.ParameterKey.Country] = VconfKeyUtil.GetCountryCode(),
                [ServerDefine.ParameterKey.Year] = GetYear(),
                [ServerDefine.ParameterKey.CouponIssueID] = couponIssueID,
                [ServerDefine.ParameterKey.CouponID] = couponID,
            };

            ClientID = ServerDefine.AppServiceID;
            Method = ServerDefine.APIMethod.POST;
        }

        public override bool ParseData(JObject jo)
        {
            ArtLog.I("rsp status ok API: " + API + ", Method: " + Method);

            try
            {
                // The two IDs are read back from Param only to log them with the raw response.
                Param.TryGetValue(ServerDefine.ParameterKey.CouponIssueID, out string couponIssueID);
                Param.TryGetValue(ServerDefine.ParameterKey.CouponID, out string couponID);
                ArtLog.E(" " + couponIssueID + ", " + couponID + " , " + RawData);

                // Missing keys leave these properties null; only a missing RSP object throws.
                ResultCode = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.ResultCode]?.ToString();
                Result = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.Result]?.ToString();
                Details = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.Details]?.ToString();

                ArtLog.I("ResultCode: " + ResultCode + " , Result: " + Result + " , Details: " + Details);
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
