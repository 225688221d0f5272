/*
 * Records locally that the user has subscribed: status Yes, free trial no longer available, and a
 * SubscriptionUser record for the given ID, then requests a membership resync.
 */
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataUpdateSubscriptionUserItemCommand : CommandBase
    {
        private readonly string ID;
        internal DataUpdateSubscriptionUserItemCommand(string ID)
        {
            this.ID = ID;
        }

        public override void Execute()
        {
            ArtLog.D("DataUpdateSubscriptionUserItemCommand Execute");
            // Each step is joined with &=, which does not short-circuit, so every write runs even
            // after an earlier one fails; ret is only logged.
            bool ret = DataManager.Instance.SetSubscribeStatus("Yes");
            ret &= DBControl.Instance.SetBasicInfoValue("SubscribeFreeTrialAvailable", "No");

            SubscriptionUser subscribeUser = new SubscriptionUser();
            subscribeUser.ID = ID;
            subscribeUser.IsSubscribed = "Yes";
            subscribeUser.CancelStatus = "No";
            // Renewal date, description and the other dates are set to empty strings rather than
            // left null.
            subscribeUser.RenewalDate = "";
            subscribeUser.Description = "";
            subscribeUser.UserUpdateDate = "";
            subscribeUser.FirstSubStartDate = "";
            ret &= DBControl.Instance.UpdateSubscriptionUser(subscribeUser);

            // Requested whether or not the writes succeeded.
            Singleton<HomeDataManager>.GetInstance().RequestSyncMembershipStatus();

            ArtLog.I($"ret: {ret}");
        }

        public override string ToString()
        {
            return "DataUpdateSubscriptionUserItemCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
