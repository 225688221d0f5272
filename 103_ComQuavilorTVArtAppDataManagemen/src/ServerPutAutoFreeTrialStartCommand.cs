/*
 * Starts an automatic free trial on the server and confirms it by refetching the subscription user
 * list. Execute runs the async steps on the thread pool and blocks on Wait. Each guard or failure
 * ends the run through SendEvent, which raises a DataUpdated event in DoneAutoFreeTrialStart mode.
 * The success path sends no event itself: it hands the refreshed list to
 * DataCompleteSyncSubscriptionUserListCommand.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerPutAutoFreeTrialStartCommand : CommandBase
    {
        public ServerPutAutoFreeTrialStartCommand()
        {
        }

        public override void Execute()
        {
            try
            {
                Task.Run(async () =>
                {
                    ArtLog.E("++");

                    if (!SSOControl.Instance.IsSSOLoginStatus())
                    {
                        ArtLog.E("AutoFreeTrial can not start ! ( sso login required )");
                        // The error code is the numeric value of the enum, because the "d" format
                        // is used.
                        SendEvent(false, true, ErrorDefine.ErrorType.SyncAutoFreeTrialStart.ToString("d"));
                        return;
                    }

                    DataManager.Instance.GetSubscribeStatus(out bool isSubscribed);
                    if (isSubscribed == true)
                    {
                        ArtLog.E("Already Subscribed! don't start auto free trial");
                        // Being already subscribed counts as a success, with no popup and no error
                        // code.
                        SendEvent(true, false, string.Empty);
                        return;
                    }

                    DataAutoFreeTrial.Instance.GetAutoFreeTrialStatus(out var autoFreeTrialInfo);
                    // The run stops if a trial is already running or none is available.
                    if(autoFreeTrialInfo.IsAutoFreeTrial() || !autoFreeTrialInfo.IsAutoFreeTrialAvailable())
                    {
                        ArtLog.E("AutoFreeTrial can not start !");
                        SendEvent(false, true, ErrorDefine.ErrorType.SyncAutoFreeTrialStart.ToString("d"));
                        return;
                    }

                    ServerPutAutoFreeTrialStart autoFreeTrialStart = new ServerPutAutoFreeTrialStart();
                    if (!await autoFreeTrialStart.RequestSyncServerDataAsync(false))
                    {
                        ArtLog.E("ServerPutAutoFreeTrialStart api fail!");
                        SendEvent(false, true, ErrorDefine.ErrorType.SyncAutoFreeTrialStart.ToString("d"));
                        return;
                    }

                    ArtLog.E("Result: " + autoFreeTrialStart.Response?.Result + " , ResultCode: " + autoFreeTrialStart.Response?.ResultCode);
                    // A ResultCode of "40011" is accepted like "success" and continues to the
                    // confirmation step. Any other non-success result passes the server's code to
                    // the popup.
                    if (autoFreeTrialStart.Response.Result != "success" && autoFreeTrialStart.Response.ResultCode != "40011")
                    {
                        ArtLog.E("ServerPutAutoFreeTrialStart fail");
                        SendEvent(false, true, autoFreeTrialStart.Response.ResultCode);
                        return;
                    }

                    // This waits a second before reading the user list back.
                    await Task.Delay(1000);

                    ServerGetSubscriptionUserList subscriptionUserList = new ServerGetSubscriptionUserList(SSOControl.Instance.IsSSOLoginStatus());
                    if (!await subscriptionUserList.RequestSyncServerDataAsync(false))
                    {
                        ArtLog.E("ServerSyncSubscriptionUserList fail");
                        SendEvent(false, true, ErrorDefine.ErrorType.SyncSubscriptionUserList.ToString("d"));
                        return;
                    }
                    // A null SubscriptionUserData also fails this check, because null is not equal
                    // to "Yes".
                    if (subscriptionUserList.SubscriptionUserData?.IsAutoFreeTrial != "Yes")
                    {
                        ArtLog.E("subscriptionUserList  IsAutoFreeTrial != Yes");
                        SendEvent(false, true, ErrorDefine.ErrorType.SyncAutoFreeTrialInfo.ToString("d"));
                        return;
                    }

                    // The AutoFreeTrialStart type tells the next command why the list was synced.
                    DataManager.Instance.RequestCommand(new DataCompleteSyncSubscriptionUserListCommand(subscriptionUserList, DataCompleteSyncSubscriptionUserListCommand.Type.AutoFreeTrialStart));

                    ArtLog.E("--");
                }).Wait();
            }
            catch(Exception e)
            {
                ArtLog.E(e.ToString());
            }

            ArtLog.E("ServerPutAutoFreeTrialStartCommand Execute-");
        }

        /// <summary>
        /// This logs the outcome and sends one DataUpdated event to the main context.
        /// </summary>
        private void SendEvent(bool result, bool showsErrorPopup, string errorCode)
        {
            ArtLog.E($"result({result}), showsErrorPopup({showsErrorPopup}), errorCode({errorCode})");

            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, GetDataEventMessage(result, showsErrorPopup, errorCode)), DataManager.GetMainContext());
        }

        private DataEventMessage GetDataEventMessage(bool result, bool showsErrorPopup, string errorCode)
        {
            DataEventMessage message = new DataEventMessage();

            message.AddItem(DataEventKey.Mode, DataUpdatedMode.DoneAutoFreeTrialStart);
            message.AddItem(DataEventKey.Result, result);
            message.AddItem(DataEventKey.ShowPopup, showsErrorPopup);
            // The error code is attached only for popup cases with a non-empty code. So
            // SendEvent(true, false, string.Empty) yields no ErrorCode item.
            if (showsErrorPopup && !string.IsNullOrEmpty(errorCode))
            {
                message.AddItem(DataEventKey.ErrorCode, errorCode);
            }

            return message;
        }

        public override string ToString()
        {
            return "ServerPutAutoFreeTrialStartCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
