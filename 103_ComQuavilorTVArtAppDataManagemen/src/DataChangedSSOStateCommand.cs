/*
 * Handles a change in sign-in state by deciding from the stored ArtStore support flag whether to
 * only notify listeners or to clear local data and resync. If the server side is not prepared, or
 * the flag is "false", it only broadcasts a DataUpdated event tagged as an SSO change. If the flag
 * is missing, empty or "none", it queues a plain server sync on the ArtDataManager task and
 * returns. Otherwise it shows a loading screen, deletes local data and queues a content sync for
 * login or logout, plus a coupon sync on login.
 */
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataChangedSSOStateCommand : CommandBase
    {
        private readonly bool loginState;
        private const int Minute = 60;

        internal DataChangedSSOStateCommand(bool loginState)
        {
            this.loginState = loginState;
        }

        public override void Execute()
        {
            ArtLog.E($"loginState({loginState})+");

            if (ServerManager.Instance.IsServicePrepared() == false)
            {
                SendEvent();

                return;
            }
            
            var ret = DBControl.Instance.GetBasicInfoValue(out string dbArtStoreSupport, DBDefine.KeyName.BasicInfoTable.ArtStoreSupport.ToString());
            // This path runs when the lookup fails or the flag is empty or "none"; no loading
            // event is sent and no local data is deleted here.
            if (ret == false || string.IsNullOrEmpty(dbArtStoreSupport) || dbArtStoreSupport == "none")
            {
                ArtLog.I($"request server sync:None");
                CommandTask.RequestCommand("ArtDataManager", new DataRequestServerSyncCommand(ServerSyncType.None, null, null));

                return;
            }

            if (dbArtStoreSupport == "false")
            {
                ArtLog.I($"ArtStore NotSupport");

                SendEvent();

                return;
            }

            // The loading event is sent before DeleteData, so listeners get it before local data
            // is cleared and the sync commands are queued.
            SendEvent(DataEventType.ShowLoading);
            DataManager.Instance.DeleteData();

            // By this point ret is true and "none" and "false" are ruled out, so only the exact
            // string "true" yields true; a value such as "True" or "yes" yields false.
            var isArtStoreSupport = ret && dbArtStoreSupport == "true";
            ArtLog.E($"ret({ret}), dbArtStoreSupport({dbArtStoreSupport}), isArtStoreSupport({isArtStoreSupport})");

            if (loginState == true) // login.
            {
                ArtLog.I($"request server sync:ChangeSSOStateLogin");
                ServerManager.Instance.RequestCommand(new ServerSyncContentDataCommand(ServerSyncType.ChangeSSOStateLogin, null, null, isArtStoreSupport));
                // The coupon sync is queued only on the login path; logout requests the content
                // sync alone.
                ServerManager.Instance.RequestCommand(new ServerSyncCouponCommand(true));
            }
            else // logout.
            {
                ArtLog.I($"request server sync:ChangeSSOStateLogout");
                ServerManager.Instance.RequestCommand(new ServerSyncContentDataCommand(ServerSyncType.ChangeSSOStateLogout, null, null, isArtStoreSupport));
            }
            ArtLog.E($"loginState({loginState})-");
        }

        /// <summary>
        /// Only ShowLoading builds the loading message with a timeOut of 300; every other type
        /// falls into the DataUpdated branch. Both events go to the main context.
        /// </summary>
        private void SendEvent(DataEventType type = DataEventType.DataUpdated)
        {
            if (type == DataEventType.ShowLoading)
            {
                ArtLog.E("SendEvent [DataEventType:ShowLoading]");

                DataEventMessage msg = new DataEventMessage();
                msg.AddItem("timeOut", 300);
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.ShowLoading, msg), DataManager.GetMainContext());
            }
            else
            {
                DataEventMessage msg = new DataEventMessage();
                // Listeners get the change mode, the new login state and an empty category ID.
                msg.AddItem("mode", DataUpdatedMode.ChangedSSO);
                msg.AddItem("state", loginState);
                msg.AddItem("categoryID", string.Empty);

                ArtLog.I("SendEvent [DataEventType:DataUpdated][mode:changedSSO]");
                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, msg), DataManager.GetMainContext());
            }
        }

        public override string ToString()
        {
            return "DataChangedSSOStateCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
