/*
 * Redeems a coupon on the server and reports every failure as a DataUpdated event in
 * DoneRedeemCoupon mode. On success it hands the fetched data to
 * DataUpdateCouponRedeemStatusCommand. Execute runs an async body on the thread pool and blocks on
 * Wait, so the calling thread is held for the whole sequence, which can be two minutes or more.
 * The steps are strictly ordered: validate, post the redemption, poll the redemption status, then
 * refresh coupon details and the subscription user list. Any exception from the body arrives
 * through Wait and is only logged, so no event is sent in that case.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerPostCouponRedeemCommand : CommandBase
    {
        private Coupon coupon;
        public ServerPostCouponRedeemCommand(Coupon coupon)
        {
            this.coupon = coupon;
        }

        public override void Execute()
        {
            try
            {
                Task.Run(async () =>
                {
                    ArtLog.E("++");

                    // Being logged out and having missing IDs are reported alike. The result is
                    // false with ShowPopup false, so no error code is attached.
                    if (!SSOControl.Instance.IsSSOLoginStatus() || coupon == null || string.IsNullOrEmpty(coupon.IssueID)
                        || string.IsNullOrEmpty(coupon.ID))
                    {
                        ArtLog.E("logout status or input error");

                        DataEventMessage message = new DataEventMessage();
                        message.AddItem(DataEventKey.Mode, DataUpdatedMode.DoneRedeemCoupon);
                        message.AddItem(DataEventKey.Result, false);
                        message.AddItem(DataEventKey.ShowPopup, false);
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());
                        return;
                    }

                    ServerPostCouponRedeem couponRedeem = new ServerPostCouponRedeem(coupon.IssueID, coupon.ID);
                    // A failed request and a server result of "Failed" are handled the same way.
                    // The popup is shown with ResultCode as the error code.
                    if (!await couponRedeem.RequestSyncServerDataAsync(false) || couponRedeem.Result == "Failed")
                    {
                        ArtLog.E("couponRedeem api fail!");

                        DataEventMessage message = new DataEventMessage();
                        message.AddItem(DataEventKey.Mode, DataUpdatedMode.DoneRedeemCoupon);
                        message.AddItem(DataEventKey.Result, false);
                        message.AddItem(DataEventKey.ShowPopup, true);
                        message.AddItem(DataEventKey.ErrorCode, couponRedeem.ResultCode);
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());
                        return;
                    }

                    // This gives the server a second before the first status query.
                    await Task.Delay(1000);

                    ServerGetCouponRedeemStatus couponRedeemStatus = new ServerGetCouponRedeemStatus(coupon.IssueID, coupon.ID);
                    // The status is polled at most 120 times. A RedeemCode of "10000" means "not
                    // synced yet", so it waits one second and asks again. Any other code, or a
                    // failed request, ends the loop. If "10000" persists, the loop ends after
                    // roughly 120 seconds with the last reply's values.
                    for (int i = 0; i < 120; ++i)
                    {
                        if (await couponRedeemStatus.RequestSyncServerDataAsync(false))
                        {
                            ArtLog.E("RedeemCode: " + couponRedeemStatus.RedeemCode + " , RedeemStatus: " + couponRedeemStatus.RedeemStatus);
                            if (couponRedeemStatus.RedeemCode != "10000")
                                break;
                            ArtLog.E("CouponRedeemStatus has not been synced to the server yet.");
                            await Task.Delay(1000);
                        }
                        else
                        {
                            ArtLog.E("couponRedeemStatus api fail!");
                            break;
                        }
                    }

                    if (couponRedeemStatus.RedeemStatus == "Failed")
                    {
                        ArtLog.E("RedeemStatus Failed! RedeemCode: " + couponRedeemStatus.RedeemCode);
                        DataEventMessage message = new DataEventMessage();
                        message.AddItem(DataEventKey.Mode, DataUpdatedMode.DoneRedeemCoupon);
                        message.AddItem(DataEventKey.Result, false);
                        message.AddItem(DataEventKey.ShowPopup, true);
                        message.AddItem(DataEventKey.ErrorCode, couponRedeemStatus.RedeemCode);
                        DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());
                        return;
                    }

                    // These objects are created even when the status is not "Redeemed". In that
                    // case couponDetail is passed on unrequested and result stays false.
                    ServerGetCouponDetails couponDetail = new ServerGetCouponDetails();
                    Coupon subscribeCoupon = null;
                    ServerGetSubscriptionUserList userList = new ServerGetSubscriptionUserList(true);
                    bool result = false;

                    if (couponRedeemStatus.RedeemStatus == "Redeemed")
                    {
                        if (await couponDetail.RequestSyncServerDataAsync(false))
                        {
                            // The matched coupon is only logged. It does not affect what is
                            // forwarded.
                            subscribeCoupon = couponDetail.CouponList.Find(x => x.ID == coupon.ID && x.IssueID == coupon.IssueID);
                            if (subscribeCoupon != null)
                            {
                                ArtLog.E("coupon -ID: "+coupon.ID + ",IssueID:" + coupon.IssueID + " // coponRedeemInfo- ID:" + subscribeCoupon.ID + ", IssueID: " + subscribeCoupon.IssueID + ", State: " + subscribeCoupon.State + ", IsExpired: " + subscribeCoupon.IsExpired);
                            }
                        }

                        result = await userList.RequestSyncServerDataAsync(false);
                        // Up to 10 checks compare the renewal date in the local DB with the
                        // server's. When both dates are equal, including when both are null, the
                        // server is taken as not yet updated, so the command waits a second and
                        // refetches. If result is false or the DB read fails, an iteration does
                        // nothing and does not wait.
                        for (int i = 0; i < 10; ++i)
                        {
                            ArtLog.I($"{i}, {coupon?.SubscriptionID}");
                            if (result == true && DBControl.Instance.GetSubscriptionInfo(out var dbSubscriptionInfoList))
                            {
                                SubscriptionInfo dbSubscriptionInfo = dbSubscriptionInfoList?.Find(x => x.ID == coupon?.SubscriptionID);
                                SubscriptionUser subscriptionUserServer = userList?.SubscriptionUserData?.SubscriptionUserList?.Find(x => x.ID == coupon?.SubscriptionID);

                                if (subscriptionUserServer == null)
                                {
                                    ArtLog.E($"subscriptionUserServer is null");
                                }

                                ArtLog.I($"SubscriptionID: {coupon?.SubscriptionID}, {dbSubscriptionInfo?.RenewalDate}, {subscriptionUserServer?.RenewalDate}");

                                // wait until previous subscribe info is updated to server
                                if (dbSubscriptionInfo?.RenewalDate == subscriptionUserServer?.RenewalDate)
                                {
                                    ArtLog.I($"Delay 1000: {coupon?.SubscriptionID}, {dbSubscriptionInfo?.RenewalDate}, {subscriptionUserServer?.RenewalDate}");
                                    await Task.Delay(1000);
                                    // If this refetch fails, result becomes false. The remaining
                                    // iterations then do nothing, and userList is not forwarded.
                                    result = await userList.RequestSyncServerDataAsync(false);
                                }
                                else
                                {
                                    ArtLog.I($"break: {coupon?.SubscriptionID}, {dbSubscriptionInfo?.RenewalDate}, {subscriptionUserServer?.RenewalDate}");
                                    break;
                                }
                            }
                        }
                    }

                    // userList is passed only when the last user-list request succeeded. Otherwise
                    // null is passed.
                    DataManager.Instance.RequestCommand(new DataUpdateCouponRedeemStatusCommand(couponDetail, result ? userList : null));
                    ArtLog.E("--");
                }).Wait();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            // This is logged once Wait returns or an exception has been caught.
            ArtLog.E("ServerPostCouponRedeemCommand Execute-");
        }

        public override string ToString()
        {
            return "ServerPostCouponRedeemCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
