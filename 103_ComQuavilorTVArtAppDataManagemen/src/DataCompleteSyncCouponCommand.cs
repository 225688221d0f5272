/*
 * Writes coupon details to the database and, when asked, broadcasts DataUpdated with the
 * ChangedSubscriptionStatus mode on the main context.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncCouponCommand : CommandBase
    {
        private readonly ServerGetCouponDetails couponData;
        private readonly bool isNeedSendEvent;
        private readonly string couponVersion = string.Empty;

        internal DataCompleteSyncCouponCommand(ServerGetCouponDetails couponData, string couponVersion, bool isNeedSendEvent)
        {
            this.couponData = couponData;
            this.isNeedSendEvent = isNeedSendEvent;
            this.couponVersion = couponVersion;
        }

        public override void Execute()
        {
            ArtLog.E($"+");
            DBControl.Instance.UpdateCouponData(couponData);

            // The event is sent after UpdateCouponData whatever that call returns.
            if (isNeedSendEvent)
            {
                DataEventMessage msg = new DataEventMessage();
                msg.AddItem("mode", DataUpdatedMode.ChangedSubscriptionStatus);
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, msg), DataManager.GetMainContext());
            }
        }

        public override string ToString()
        {
            return "DataCompleteSyncCouponCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
