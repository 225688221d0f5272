/*
 * Queries the coupon version for the current year and keeps the update date and the coupon-exists
 * flag from the response. ParseData returns false only when reading throws, for example when the
 * response object under RSP is missing.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerGetCouponVersion : ServerSyncBase
    {
        public string UpdateDate { get; set; }
        /// <summary>
        /// Kept as the raw response text, not converted to a bool.
        /// </summary>
        public string IsCouponExist { get; set; }

        public ServerGetCouponVersion()
        {
            this.API = ServerDefine.APIName.CouponVersion;
            this.Param = this.GetDefaultParam();
            this.Param.Add(ServerDefine.ParameterKey.Year, GetYear());
            this.ClientID = ServerDefine.AppServiceID;
        }

        public override bool ParseData(JObject jo)
        {
            try
            {
                this.UpdateDate = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.UpdateDate]?.ToString();
                this.IsCouponExist = jo[ServerDefine.DataKey.RSP][ServerDefine.DataKey.Coupon.IsCouponExist]?.ToString();

                ArtLog.I("UpdateDate: " + this.UpdateDate + " , IsCouponExist: " + this.IsCouponExist);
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
