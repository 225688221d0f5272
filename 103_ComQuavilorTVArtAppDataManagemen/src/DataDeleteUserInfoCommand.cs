using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Data delete user information.
    /// </summary>
    internal class DataDeleteUserInfoCommand : CommandBase
    {
        /// <summary>
        /// Records the combined success of the status update and table reset in State, but always
        /// returns true, so callers of this method cannot see a failure.
        /// </summary>
        private bool ResetScriptionUserList()
        {
            ArtLog.E("+");
            // The &= keeps going after a failed step, so the table reset and the membership sync
            // still run even when setting the status fails.
            var isSuccess = DataManager.Instance.SetSubscribeStatus("No");
            isSuccess &= DBControl.Instance.ResetTable("SubscriptionUser");
            Singleton<HomeDataManager>.GetInstance().RequestSyncMembershipStatus();
            State = isSuccess;
            ArtLog.E($"ret: {isSuccess}");
            return true;
        }

        /// <summary>
        /// Resets the user account.
        /// </summary>
        /// <returns><c>true</c>, if user account was reset, <c>false</c> otherwise.</returns>
        private bool ResetUserAccount()
        {
            ArtLog.E("ResetUserAccount+");
            // "-1" is written as the user info version instead of deleting the row.
            return DBControl.Instance.SetBasicInfoValue("UserInfoVersion", "-1");
        }

        /// <summary>
        /// Resets the coupon.
        /// </summary>
        /// <returns><c>true</c>, if coupon was reset, <c>false</c> otherwise.</returns>
        private bool ResetCoupon()
        {
            // Passing null is how the stored coupon data is cleared.
            var isSuccess = DBControl.Instance.UpdateCouponData(null);
            ArtLog.E($"ret: {isSuccess}");
            return isSuccess;
        }

        internal DataDeleteUserInfoCommand()
        {
        }

        /// <summary>
        /// Execute this instance.
        /// </summary>
        public override void Execute()
        {
            ArtLog.E("+");
            // The three resets run one after another, and a failure in one does not stop the rest.
            this.ResetScriptionUserList();
            this.ResetUserAccount();
            this.ResetCoupon();
            ArtLog.E("-");
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "DataDeleteUserInfoCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
