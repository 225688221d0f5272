/*
 * Checks whether the server's coupon data is newer than the locally stored version and, when it
 * is, passes the new data on for storage. Execute runs its work on a pool thread and blocks until
 * it ends. It stops early when the user is not SSO-logged-in or the version request fails. A
 * version mismatch leads either to a coupon-details fetch or, when the server reports no coupons,
 * to a completion command with no details.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerSyncCouponCommand : CommandBase
    {
        /// <summary>
        /// When true, the version comparison is bypassed and coupons are refetched; the frame sync
        /// passes its language-changed flag here.
        /// </summary>
        private readonly bool forcedUpdate;
        internal ServerSyncCouponCommand(bool forcedUpdate)
        {
            this.forcedUpdate = forcedUpdate;
        }
        public override void Execute()
        {
            ArtLog.E("ServerSyncCouponCommand Execute+");
            try
            {
                // Wait() blocks Execute until the async work finishes, so the command ends only
                // after its server calls; exceptions from the task arrive wrapped in an
                // AggregateException and are logged by the catch.
                Task.Run(async () =>
                {
                    ArtLog.E("++");

                    // 1ST CHECK POINT : WHETHER SSO LOGIN OR NOT.           
                    if (!SSOControl.Instance.IsSSOLoginStatus())
                    {

                        ArtLog.E("SSOControl.Instance.IsSSOLoginStatus false return!");
                        return;
                    }

                    // 2ND CHECK POINT : WHETHER SYNCED Coupon VERSION NEWER.      
                    ServerGetCouponVersion couponVersion = new ServerGetCouponVersion();
                    var ret = await couponVersion.RequestSyncServerDataAsync();
                    ArtLog.I(string.Format("ret : {0}", ret));
                    // 2.1 FAIL CASE 
                    if (!ret)
                    {
                        ArtLog.E("ServerSyncCouponVersion return false!");
                        return;

                    }

                    // 2.2 SUCCESS CASE
                    DBControl.Instance.GetBasicInfoValue(out string dbVersion, "CouponVersion");
                    ArtLog.E($"forcedUpdate: {forcedUpdate} , dbVersion: {dbVersion}, couponVersion.UpdateDate: {couponVersion.UpdateDate} , couponVersion.IsCouponExist: {couponVersion.IsCouponExist}");

                    // Example: not forced, stored "v1" and server UpdateDate "v1" skips the
                    // update; a stored value that is empty or "v2" triggers it.
                    if (forcedUpdate || string.IsNullOrEmpty(dbVersion) || dbVersion != couponVersion.UpdateDate)
                    {
                        // IsCouponExist values other than "Yes" and "No" fall through and leave
                        // the stored coupons as they are.
                        if (couponVersion.IsCouponExist == "Yes")
                        {
                            //get coupon details
                            ServerGetCouponDetails couponDetail = new ServerGetCouponDetails();
                            var resultCouponDetail = await couponDetail.RequestSyncServerDataAsync();
                            ArtLog.E(string.Format("resultCouponDetail : {0}", resultCouponDetail));

                            //Update Coupon
                            if (resultCouponDetail)
                            {
                                DataManager.Instance.RequestCommand(new DataCompleteSyncCouponCommand(couponDetail, couponVersion?.UpdateDate, true));
                            }
                        }
                        else if (couponVersion.IsCouponExist == "No")
                        {
                            DataManager.Instance.RequestCommand(new DataCompleteSyncCouponCommand(null, couponVersion.UpdateDate, true));
                        }
                    }
                    ArtLog.E("--");
                }).Wait();
            }
            catch (Exception exception)
            {
                ArtLog.E(exception.ToString());
            }
            ArtLog.E("ServerSyncCouponCommand Execute-");
        }

        public override string ToString()
        {
            return "ServerSyncCouponCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
