/*
 * Asks the server for the redeem status of one coupon, identified by issue id and coupon id, and
 * stores the update date, redeem code, status and details from the response. Any exception in
 * ParseData makes it return false; a missing field only leaves its property null.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetCouponRedeemStatus : ServerSyncBase
    {
        /// <summary>
        /// Kept only to identify the coupon in the log written by ParseData.
        /// </summary>
        private string couponIssueID { get; set; }
        private string couponID { get; set; }
        public string UpdateDate { get; set; }
        public string RedeemCode { get; set; }
        public string RedeemStatus { get; set; }
        public string Details { get; set; }

        public ServerGetCouponRedeemStatus(string couponIssueID, string couponID)
        {
            this.couponIssueID = couponIssueID;
            this.couponID = couponID;

            this.API = ServerDefine.APIName.CouponRedeemStatus;
            // Built from scratch instead of from the default parameters: country code, year and
            // both coupon ids.
            this.Param = new System.Collections.Generic.Dictionary<string, string>
            {
                { ServerDefine.ParameterKey.Country, VconfKeyUtil.GetCountryCode() },
                { ServerDefine.ParameterKey.Year, GetYear() }, // current year
                { ServerDefine.ParameterKey.CouponIssueID, couponIssueID },
                { ServerDefine.ParameterKey.CouponID, couponID }
            };
            this.ClientID = ServerDefine.AppServiceID;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E(" " + this.couponIssueID + ", " + this.couponID + " , ");

                this.UpdateDate = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.UpdateDate]?.ToString();
                this.RedeemCode = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.RedeemCode]?.ToString();
                this.RedeemStatus = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.RedeemStatus]?.ToString();
                this.Details = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.Details]?.ToString();

                // The log shows the redeem code as "***" when present and as nothing when empty,
                // so the code itself never reaches the log.
                ArtLog.I(" " + this.UpdateDate +
                         " , " + (string.IsNullOrEmpty(this.RedeemCode) ? string.Empty : "***") +
                         " , " + this.RedeemStatus +
                         " , " + this.Details + "  ");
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
