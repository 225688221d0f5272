using System.Linq;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Data update redeem status command.
    /// </summary>
    internal class DataUpdateCouponRedeemStatusCommand : CommandBase
    {
        private ServerGetCouponDetails couponDetail;
        private readonly ServerGetSubscriptionUserList userList;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataUpdateCouponRedeemStatusCommand"/> class.
        /// </summary>
        /// <param name="couponDetail">Current coupon detail.</param>
        /// <param name="userList">User list.</param>
        internal DataUpdateCouponRedeemStatusCommand(ServerGetCouponDetails couponDetail, ServerGetSubscriptionUserList userList)
        {
            this.couponDetail = couponDetail;
            this.userList = userList;
        }

        /// <summary>
        /// Execute this instance.
        /// Updates current coupon detail and subscription user list on the DB,
        /// Then sends DataUpdatedMode.ChangedSubscriptionStatus event.
        /// </summary>
        public override void Execute()
        {
            ArtLog.E("+");
            // A null detail or null user list skips only that part of the update.
            if (this.couponDetail != null)
            {
                DBControl.Instance.UpdateCouponData(this.couponDetail);
            }

            if (this.userList != null)
            {
                ArtLog.E(" " + this.userList?.SubscriptionUserData?.SubscriptionUserList?.FirstOrDefault()?.RenewalDate);
                DBControl.Instance.UpdateSubscriptionUserList(this.userList?.SubscriptionUserData?.SubscriptionUserList);
                DBControl.Instance.SetRawData(RawDataType.SubscriptionUser, this.userList?.RawData);
            }
            // The event is sent only when there was something to update.
            if (this.couponDetail != null || this.userList != null)
            {
                var message = new DataEventMessage();
                message.AddItem("mode", DataUpdatedMode.ChangedSubscriptionStatus);
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, message), DataManager.GetMainContext());
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataUpdateCouponRedeemStatusCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
