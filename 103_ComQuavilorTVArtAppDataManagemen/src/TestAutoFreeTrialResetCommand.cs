/*
 * Runs an auto free trial reset test: it asks the server to reset the trial, syncs the system's
 * subscription user list, and then queues a DataCompleteSyncSubscriptionUserListCommand with the
 * synced list. Each server call runs in Task.Run and is waited on, so the steps happen strictly in
 * order.
 */
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// This is a command to test auto free trial reset in server
    /// </summary>
    public class TestAutoFreeTrialResetCommand : CommandBase
    {
        public override void Execute()
        {
            ArtLog.E("+");

            // Reset at server
            AutoFreeTrialResetResponse response = null;
            // Wait blocks until the reset call finishes; a null response is logged with empty
            // result values.
            Task.Run(async () =>
            {
                response = await ServerManager.Instance.ResetAutoFreeTrialAsync();
                ArtLog.E("result : " + response?.Result + ", resultCode : " + response?.ResultCode);
            }).Wait();

            // Sync subscription user list of system
            ServerGetSubscriptionUserList serverSyncSubscriptionUserList = null;
            Task.Run(async () =>
            {
                serverSyncSubscriptionUserList = new ServerGetSubscriptionUserList(SSOControl.Instance.IsSSOLoginStatus());
                // A failed sync is only logged; the completion command below is still queued with
                // this object.
                if (!await serverSyncSubscriptionUserList.RequestSyncServerDataAsync(false))
                {
                    ArtLog.E("ServerSyncSubscriptionUserList fail");
                }
            }).Wait();

            SubscriptionUserData subscriptionUserData = serverSyncSubscriptionUserList.SubscriptionUserData;

            DataManager.Instance.RequestCommand(new DataCompleteSyncSubscriptionUserListCommand(serverSyncSubscriptionUserList, DataCompleteSyncSubscriptionUserListCommand.Type.ServerSync));
            ArtLog.E("-");
        }

        public override string ToString()
        {
            return "TestAutoFreeTrialResetCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
