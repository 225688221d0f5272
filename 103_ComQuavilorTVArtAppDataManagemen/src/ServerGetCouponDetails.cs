/*
 * Requests the coupon details for the current year and turns the response into description texts
 * and a list of Coupon objects. The constructor sets the API name, the default parameters plus the
 * year, and the client id. ParseData then reads the response object under the RSP key: it keeps
 * the update date and three description strings, and deserializes each entry of the coupon array.
 * Any exception makes ParseData return false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetCouponDetails : ServerSyncBase
    {
        public string UpdateDate { get; set; }

        public string NonMemberDescription { get; set; }

        public string MemberDescription { get; set; }

        public string RenewMemberDescription { get; set; }

        /// <summary>
        /// Starts empty and ParseData only appends to it, so coupons added before a later failure
        /// stay here, and a second ParseData call adds to the first result.
        /// </summary>
        public List<Coupon> CouponList { get; set; } = new List<Coupon>();

        public ServerGetCouponDetails()
        {
            this.API = ServerDefine.APIName.CouponDetails;
            this.Param = this.GetDefaultParam();
            this.Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            this.ClientID = ServerDefine.AppServiceID;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                ArtLog.E(" " + RawData);

                this.UpdateDate = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.UpdateDate]?.ToString();
                // The count is only logged; the list size comes from the array itself.
                var couponCount = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.CouponCount]?.ToString();
                this.NonMemberDescription = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.NonMemberDescription]?.ToString();
                this.MemberDescription = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.MemberDescription]?.ToString();
                this.RenewMemberDescription = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.RenewMemberDescription]?.ToString();

                ArtLog.I("UpdateDate:" + this.UpdateDate +
                         ", count:" + couponCount +
                         ", nonMemberDescription:" + this.NonMemberDescription +
                         ", memberDescription:" + this.MemberDescription +
                         ",renewMemberDescription:" + this.RenewMemberDescription + " ");

                // A missing coupon array casts to null, and foreach then throws. A non-array value
                // fails the cast. Either case ends in the catch and a false result.
                foreach (var item in (JArray)jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.CouponList])
                {
                    var itemStr = item?.ToString();
                    ArtLog.E(itemStr);
                    Coupon coupon = JsonConvert.DeserializeObject<Coupon>(itemStr);

                    // Entries that deserialize to null are skipped rather than failing the parse.
                    if (coupon != null)
                    {
                        ArtLog.E(" " + coupon.IssueID + ", " + coupon.ID + "," + coupon.SubscriptionID + " , " + coupon.Title + " , " +
                            coupon.IssueID + " , " + coupon.State + ", " + coupon.NonmemberDescription + "," + coupon.MemberDescription + ", " + coupon.ValidationStartDate +
                            ", " + coupon.RedeemedStartDate + ", " + coupon.IsExpired);

                        this.CouponList.Add(coupon);
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            ArtLog.I("CouponList size:" + this.CouponList.Count.ToString());

            return true;
        }
    }
}
