/*
 * Applies a server's subscription-user data to local state and tells the rest of the app what
 * changed. Execute compares the new subscribed status and auto free trial info against stored
 * preferences and decides whether a status event is needed before any writes. It then stores the
 * user data, raw response and trial status. A change in either value triggers a membership-status
 * sync, and the outcome is left in State. For an AutoFreeTrialStart request a done event is sent
 * on every exit: a failure with an error popup on null input or exception, a success otherwise.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncSubscriptionUserListCommand : CommandBase
    {
        /// <summary>
        /// Why the command was issued; only AutoFreeTrialStart changes behavior, by adding the done
        /// event at each exit of Execute.
        /// </summary>
        public enum Type
        {
            ServerSync = 0,
            SubscriptionStatusChange = 1,
            AutoFreeTrialStart = 2
        }

        private readonly ServerGetSubscriptionUserList subscriptionUserList;
        private Type type;
        internal DataCompleteSyncSubscriptionUserListCommand(ServerGetSubscriptionUserList subscriptionUserList, Type type = Type.ServerSync)
        {
            this.subscriptionUserList = subscriptionUserList;
            this.type = type;
        }

        public override void Execute()
        {
            try
            {
                bool changedSubscriptionState = false;
                bool changedAutoFreeTrialState = false;

                if (subscriptionUserList == null || subscriptionUserList.SubscriptionUserData == null)
                {
                    ArtLog.E("subscriptionUserList or subscriptionUserList.SubscriptionUserData is null!");
                    if (type == Type.AutoFreeTrialStart)
                    {
                        SendEvent(DataUpdatedMode.DoneAutoFreeTrialStart, false, true, ErrorDefine.ErrorType.SyncAutoFreeTrialInfo.ToString());
                    }

                    return;
                }

                SubscriptionUserData userData = subscriptionUserList.SubscriptionUserData;
                ArtLog.E(userData.ToString());
                foreach(var item in userData.SubscriptionUserList)
                {
                    ArtLog.E(item.ToString());
                }

                // Both values are read here, before any write below, so the comparisons that
                // follow see the state from before this sync.
                PreferenceUtil.GetPreference(PreferenceKeyDefine.ArtSubscribeStatus, out string currentStatus);
                PreferenceUtil.GetPreference(PreferenceKeyDefine.AutoFreeTrialStatus, out string orginAutoFreeTrialStatus);

                ArtLog.I($"currentStatus({currentStatus}) , IsSubscribed({userData.IsSubscribed}) / autoFreeTrialStatus old({orginAutoFreeTrialStatus}), new({subscriptionUserList.AutoFreeTrialInfo})");
                
                if (currentStatus != userData.IsSubscribed)
                {
                    changedSubscriptionState = true;
                }

                // Called before the writes below, so it compares against the state from before
                // this sync's data is stored.
                var checkNeedEvent = CheckNeedEvent(currentStatus, userData);

                // The raw response is stored only when all three writes in
                // UpdateSubscriptionUserData report success.
                if (UpdateSubscriptionUserData(userData))
                {
                    DBControl.Instance.SetRawData(RawDataType.SubscriptionUser, subscriptionUserList.RawData, null);
                }

                ArtLog.E("AutoFreeTrialInfo:" + subscriptionUserList.AutoFreeTrialInfo);
                // The trial status is stored and broadcast only when it differs from the stored
                // value, so an unchanged value sends no broadcast.
                if (orginAutoFreeTrialStatus != subscriptionUserList.AutoFreeTrialInfo)
                {
                    changedAutoFreeTrialState = true;
                    PreferenceUtil.SetPreference(PreferenceKeyDefine.AutoFreeTrialStatus, subscriptionUserList.AutoFreeTrialInfo);
                    IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastAutoFreeTrialChanged(subscriptionUserList.SubscriptionUserData.IsAutoFreeTrial));
                }

                // One membership-status sync covers both kinds of change, so a subscription change
                // and a trial change in the same run still trigger only one request.
                if (changedSubscriptionState || changedAutoFreeTrialState)
                {
                    Singleton<HomeDataManager>.GetInstance().RequestSyncMembershipStatus();
                }

                if (checkNeedEvent)
                {
                    ArtLog.E("SendEvent ChangeSubscribeStatus");
                    SendEvent(DataUpdatedMode.ChangedSubscriptionStatus, true, false);
                }

                // State reports the new subscribed value and whether it differed from the stored
                // preference.
                State = new SubsciptionSyncResult()
                {
                    SubsciptionState = userData.IsSubscribed,
                    ChangedSubscriptionState = changedSubscriptionState,
                };

                ArtLog.E($"changedSubscriptionState({changedSubscriptionState}), IsSubscribed({userData.IsSubscribed})");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());

                // An AutoFreeTrialStart caller still gets its done event on an exception, marked
                // failed with an error popup, before the early return skips the success event.
                if (type == Type.AutoFreeTrialStart)
                {
                    SendEvent(DataUpdatedMode.DoneAutoFreeTrialStart, false, true, ErrorDefine.ErrorType.SyncAutoFreeTrialInfo.ToString());
                }

                return;
            }

            if(type == Type.AutoFreeTrialStart)
            {
                SendEvent(DataUpdatedMode.DoneAutoFreeTrialStart, true, false);
            }
        }

        /// <summary>
        /// True only when both the stored and the server status are "Yes", the first subscribed
        /// entries found on each side both say "Yes", the server entry is not in cancel status, and
        /// the two UserUpdateDate values differ. A missing entry on either side, or an exception
        /// such as a null list from GetSubscriptionInfo, gives false.
        /// </summary>
        private bool CheckNeedEvent(string currentStatus, SubscriptionUserData userData)
        {
            try
            {
                ArtLog.I($"{currentStatus}, {userData.IsSubscribed}");
                if (currentStatus == "Yes" &&
                    userData.IsSubscribed == "Yes")
                {
                    DataAPI.GetSubscriptionInfo(out List<SubscriptionInfo> subscriptionInfoList, ContentDefine.SubscriptionListType.All);

                    var subscriptionInfo = subscriptionInfoList.Find(x => { return x.IsSubscribedStatus(); });
                    var subscriptionUserInfo = userData.SubscriptionUserList.Find(x => { return x.IsSubscribedStatus(); });
                    if (subscriptionUserInfo != null && subscriptionInfo != null)
                    {
                        ArtLog.E(
                            $"IsCancelStatus({subscriptionUserInfo.IsCancelStatus()}) / IsSubscribed: " +
                            $"db({subscriptionInfo.IsSubscribed}), server({subscriptionUserInfo.IsSubscribed}) /" +
                            $"UserUpdateDate : db({subscriptionInfo.UserUpdateDate}), server({subscriptionUserInfo.UserUpdateDate})");

                        if (!subscriptionUserInfo.IsCancelStatus() && subscriptionInfo.IsSubscribed == "Yes" && subscriptionUserInfo.IsSubscribed == "Yes" &&
                            subscriptionInfo.UserUpdateDate != subscriptionUserInfo.UserUpdateDate)
                        {
                            return true;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Result and ShowPopup are added only for DoneAutoFreeTrialStart, so other modes carry
        /// just the mode. ErrorCode is added only when a popup is shown and the code is non-empty.
        /// </summary>
        private void SendEvent(string mode, bool result, bool showsErrorPopup, string errorCode = "")
        {
            var dataMessage = new DataEventMessage();
            dataMessage.AddItem(DataEventKey.Mode, mode);
            if (mode == DataUpdatedMode.DoneAutoFreeTrialStart)
            {
                dataMessage.AddItem(DataEventKey.Result, result);
                dataMessage.AddItem(DataEventKey.ShowPopup, showsErrorPopup);
                if (showsErrorPopup && !string.IsNullOrEmpty(errorCode))
                {
                    dataMessage.AddItem(DataEventKey.ErrorCode, errorCode);
                }
            }

            ArtLog.E($"mode({mode}), result({result}), showsErrorPopup({showsErrorPopup}), errorCode({errorCode})");
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.DataUpdated, dataMessage), DataManager.GetMainContext());
        }

        /// <summary>
        /// The non-short-circuit &amp; runs all three writes even if an earlier one fails; the
        /// result is true only when every write succeeds.
        /// </summary>
        private bool UpdateSubscriptionUserData(SubscriptionUserData userData)
        {
            if (userData == null)
            {
                ArtLog.E("userData is null");
                return false;
            }

            return DataManager.Instance.SetSubscribeStatus(userData.IsSubscribed) &
                DBControl.Instance.SetBasicInfoValue("SubscribeFreeTrialAvailable", userData.FreeTrialAvailable) &
                DBControl.Instance.SetSubscriptionUserList(userData?.SubscriptionUserList);
        }

        public override string ToString()
        {
            return "DataCompleteSyncSubscriptionUserListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
