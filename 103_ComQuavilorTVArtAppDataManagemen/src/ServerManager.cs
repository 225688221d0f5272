/*
 * Coordinates artwork-server synchronization for a TV art app. It decides whether server
 * communication may start, hands sync and download commands to itself and to DataManager, and
 * tracks a process-wide sync state. A one-shot timer started at construction holds back ordinary
 * sync requests until it fires or is disposed, and when it fires it requests a sync itself. Frame
 * sets sync through ServerSyncFrameCommand and may recover preinstalled content. Ambient sets
 * chain a content-DB sync whose completions are counted under a lock. The async helpers fetch
 * server data in steps and report the results to DataManager as commands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class ServerManager : CommandTask
    {
        #region Singleton support
        /// <summary>
        /// The single shared instance. Building it runs the constructor, which arms the boot-up
        /// sync timer, so the timer starts the first time this class is used.
        /// </summary>
        public static ServerManager Instance { get; } = new ServerManager("ArtServerManager");
        #endregion

        public bool isRetry = false;

        public static readonly int NumOfDownloadArtworkAtOneTime = 20;
        /// <summary>
        /// Delay in milliseconds before the boot-up timer fires (30000 ms is 30 seconds). While the
        /// timer exists, RequestSeverSync ignores non-migration requests that carry no language.
        /// </summary>
        private const int ServerSyncWaitTime = 30000;
        /// <summary>
        /// State and type are static and are read or written without the lock, so
        /// GetServerSyncState and SetServerSyncState only copy them in and out.
        /// </summary>
        private static ServerSyncState serverSyncState = ServerSyncState.None;
        private static ServerSyncType syncType = ServerSyncType.None;
        /// <summary>
        /// Null once the timer has fired or been disposed. RequestSeverSync treats a non-null timer
        /// as the boot-up hold period.
        /// </summary>
        private Timer serverSyncTimer;

        /// <summary>
        /// Counts ambient content-DB syncs that have started but not finished. It is guarded by
        /// lockObj, raised in the ambient completion callback and lowered in
        /// ContentDBSyncFinishedCallback.
        /// </summary>
        private int ambientServerSyncReferenceCount = 0;
        private readonly object lockObj = new object();

        private ServerManager(string name) : base(name)
        {
            // Arming the timer here means the timed sync request happens even if nothing calls
            // RequestSeverSync.
            InitializeServerManager();
        }

        protected override void OnCreate()
        {
            ArtLog.E(" OnCreate! Thread ID : " + Thread.CurrentThread.ManagedThreadId);
        }

        protected override void OnDestroy()
        {
            ArtLog.E(" OnDestroy! Thread ID : " + Thread.CurrentThread.ManagedThreadId);
        }

        private void InitializeServerManager()
        {
            ArtLog.E("Initialize ServerManager");
            // The guard keeps a second call from replacing a running timer; Timeout.Infinite as
            // the period makes the timer fire once.
            if (serverSyncTimer == null)
            {
                ArtLog.E("serverSyncTimer is null");
                serverSyncTimer = new Timer(OnServerSyncCallback, null, ServerSyncWaitTime, Timeout.Infinite);
            }
        }

        public void GetServerSyncState(out ServerSyncState state, out ServerSyncType type)
        {
            state = serverSyncState;
            type = syncType;
            ArtLog.E(string.Format("[SyncArt] get ServerSyncState({0}), ServerSyncType({1})", state, type));
        }

        public void SetServerSyncState(ServerSyncState state, ServerSyncType type)
        {
            ArtLog.E(string.Format("[SyncArt] set ServerSyncState({0}), ServerSyncType({1})", state, type));
            serverSyncState = state;
            syncType = type;
        }

        /// <summary>
        /// True only when the stored state is Start; the type is passed out whatever the state.
        /// </summary>
        internal bool IsServerSyncState(out ServerSyncType type)
        {
            ServerSyncState state = 0;
            GetServerSyncState(out state, out type);
            bool ret = ServerSyncState.Start == state;
            ArtLog.I(string.Format("({0}) ServerSyncState({1}), ServerSyncType({2})", ret, state, type));
            return ret;
        }

        /// <summary>
        /// Starts a sync only from the None state and only when IsServicePrepared passes. Otherwise
        /// it returns false, and only the side effects of that check remain.
        /// </summary>
        internal bool RequestServerSyncForSyncStateNone()
        {
            ServerSyncState state = 0;
            ServerSyncType type = 0;
            GetServerSyncState(out state, out type);
            if (ServerSyncState.None == state)
            {
                if (IsServicePrepared() == false)
                {
                    ArtLog.E("IsServicePrepared false");
                    return false;
                }
                ArtLog.E("return true, ArtDataRequestServerSyncCommand");

                // Disposing the boot-up timer first stops OnServerSyncCallback from requesting the
                // same sync a second time later.
                DisposeServerSyncWaitTimer();
                DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.None, null, null));
                type = ServerSyncType.None;
                return true;
            }
            return false;
        }

        internal bool IsAmbientServerSyncState()
        {
            return false;
        }

        /// <summary>
        /// Reschedules the one-shot sync callback to fire once after duration milliseconds; for
        /// example, 5000 makes it fire in 5 seconds. A disposed timer is recreated, which also
        /// restarts the boot-up hold in RequestSeverSync.
        /// </summary>
        internal void SetServerSyncWaitTimer(int duration)
        {
            ArtLog.E(string.Format("Change duration to {0}", duration));
            if (serverSyncTimer == null)
            {
                serverSyncTimer = new Timer(OnServerSyncCallback, null, duration, Timeout.Infinite);
            }
            else
            {
                // Change restarts the countdown from now and drops whatever time was left.
                serverSyncTimer.Change(duration, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Setting the field to null lifts the hold in RequestSeverSync and lets
        /// SetServerSyncWaitTimer create a fresh timer.
        /// </summary>
        internal void DisposeServerSyncWaitTimer()
        {
            ArtLog.I("+");
            if (serverSyncTimer != null)
            {
                serverSyncTimer.Dispose();
                serverSyncTimer = null;
            }
        }

        /// <summary>
        /// Entry point for a sync. It first may start preinstalled-content recovery. When the
        /// service is not ready it falls back to refreshing home data from the content DB;
        /// otherwise it hands a lifestyle-specific sync command to this manager. Migration requests
        /// and requests with a language skip the boot-up hold.
        /// </summary>
        internal void RequestSeverSync(ServerSyncType mode, string subscriptionID, string language)
        {
            ArtLog.E("RequestSeverSync language : " + language);

            // The recovery step below runs only for Frame sets with the China service flag set, an
            // agreed disclaimer, an atoken and a network connection.
            if (IsPreinstalledContentCheckPrepared())
            {
                ArtLog.E("Need to check preinstalled content");

                bool isFrame;
                List<string> checkList;
                bool result = ArtScreenAPI.IsExistFrameTVFlag(out isFrame);
                // Recovery is requested, with checkList, when the frame flag query succeeds,
                // reports a frame, and CheckPreinstallContentList returns false. Otherwise, if
                // recovery is in progress, UninstallApp is called.
                if (result && isFrame && RecoveryControl.Instance.CheckPreinstallContentList(out checkList) == false)
                {
                    DataManager.Instance.RequestCommand(new DataRecoverPreinstalledContentCommand(RecoveryType.App, checkList));
                }
                else if (RecoveryControl.Instance.IsRecoveryState())
                {
                    RecoveryControl.Instance.UninstallApp();
                }
            }

            // IsServicePrepared rejects Frame sets with the China service flag, so for those sets
            // the preinstalled check above runs and then this branch returns after the home-data
            // refresh.
            if (IsServicePrepared() == false)
            {
                ArtLog.E("Server communication is not ready");
                if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
                {
                    ArtLog.E("Request ContentDB refresh ArtHome Data");
                    Singleton<HomeDataManager>.GetInstance().RequestSyncFrameHomeData(null);
                }
                else
                {
                    ArtLog.E("Request ContentDB refresh AmbientHome Data");
                    Singleton<HomeDataManager>.GetInstance().RequestSyncAmbientHomeData(false, null);
                }

                return;
            }
            else
            {
                //prevent to start server sync during 2 mins from boot-up.
                if (mode != ServerSyncType.Migration && serverSyncTimer != null)
                {
                    // A language change during the hold ends the hold and the request proceeds.
                    // Without a language the request is dropped, and only the timer's own callback
                    // will sync later.
                    if (!string.IsNullOrEmpty(language))
                    {
                        ArtLog.E("Language changes within 2 minutes after booting. Dispose serverSyncTimer");
                        DisposeServerSyncWaitTimer();
                    }
                    else
                    {
                        ArtLog.E("prevent to start server sync during 2 mins from boot-up.");
                        return;
                    }
                }
            }

            // Lifestyle picks the command: Frame passes subscription and language, while ambient
            // passes only the mode plus a completion callback.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                RequestCommand(new ServerSyncFrameCommand(mode, subscriptionID, language));
            }
            else
            {
                // The callback given with the ambient command counts one pending content-DB sync
                // before requesting it, so ContentDBSyncFinishedCallback can tell when the last
                // one finishes.
                RequestCommand(new ServerSyncAmbientCommand(mode), (state) =>
                {
                    IncreaseAmbientServerSyncReferenceCount();

                    DataManager.Instance.RequestCommand(new DataGetAmbientTestContentAppCommand());

                    ArtLog.E("ambient server sync completed , sync to content db !!");
                    DataManager.Instance.RequestCommand(new DataSyncContentDBCommand(ContentDBSyncFinishedCallback));
                });
            }
            ArtLog.E("RequestSeverSync-");
        }

        /// <summary>
        /// All five conditions must hold. On failure, the atoken check registers the atoken
        /// callback and the network check starts network monitoring before returning false.
        /// </summary>
        internal bool IsPreinstalledContentCheckPrepared()
        {
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.E("Not Frame");
                return false;
            }

            if (SystemInfoUtil.IsSupportedArtAppChinaService == false)
            {
                ArtLog.E("Recovery from app only supported in China");
                return false;
            }

            if (VconfKeyUtil.IsDisclaimerAgreed() == false)
            {
                ArtLog.E("Default disclaimer is not agreed!!");
                return false;
            }

            string atoken = null;
            if (VconfKeyUtil.GetVconfString("db/comss/atoken", out atoken) == false
                || string.IsNullOrEmpty(atoken))
            {
                ArtLog.E("Fail to get atoken");
                DataVconfCallback.Instance.RegisterAtokenCallback();
                return false;
            }

            if (NetworkInfo.Instance.CheckNetworkStatus() == false)
            {
                ArtLog.E("Network is not connected");
                NetworkInfo.Instance.StartMonitorNetworkStatus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so a missing network starts
        /// monitoring even when later checks would also fail. Frame sets also need the apps-domain
        /// key, and other sets need the device power state to be Normal.
        /// </summary>
        internal bool IsServicePrepared()
        {
            if (NetworkInfo.Instance.CheckNetworkStatus() == false)
            {
                ArtLog.E("Network is not connected");
                NetworkInfo.Instance.StartMonitorNetworkStatus();
                return false;
            }

            // Frame sets with the China service flag never pass here, which is the reverse of what
            // IsPreinstalledContentCheckPrepared requires.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame && SystemInfoUtil.IsSupportedArtAppChinaService == true)
            {
                ArtLog.E("Don't support Art store in China");
                return false;
            }

            if (VconfKeyUtil.IsDisneyCollaborationModel() == true && LifestyleCapability.Instance.IsDisneyCollaborationSupported() == false)
            {
                ArtLog.E("Disney flag is not exists");
                return false;
            }

            if (VconfKeyUtil.IsDisclaimerAgreed() == false)
            {
                ArtLog.E("Default disclaimer is not agreed!!");
                return false;
            }

            string atoken = null;
            if (VconfKeyUtil.GetVconfString("db/comss/atoken", out atoken) == false
                || string.IsNullOrEmpty(atoken))
            {
                ArtLog.E("Fail to get atoken");
                DataVconfCallback.Instance.RegisterAtokenCallback();
                return false;
            }

            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                string appsDomain = null;
                if (VconfKeyUtil.GetVconfString("rtc/db/comss/gpmurl/frame", out appsDomain) == false
                || string.IsNullOrEmpty(appsDomain))
                {
                    ArtLog.E("fail to get apps domain");
                    return false;
                }
            }

            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                if (Deviced.DevicePowerGetState() != PowerState.Normal)
                {
                    ArtLog.E("Power State is not Normal");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fires once after the boot-up delay. It requests a sync with no type, subscription or
        /// language, then disposes itself, which ends the hold in RequestSeverSync.
        /// </summary>
        private void OnServerSyncCallback(object state)
        {
            ArtLog.I("OnServerSyncCallback+");
            DataManager.Instance.RequestCommand(new DataRequestServerSyncCommand(ServerSyncType.None, null, null));
            DisposeServerSyncWaitTimer();
        }

        /// <summary>
        /// Sorts preinstalled content into two outputs. Items whose stored data needs an update go
        /// to urlSyncList, with their page recorded in page. The rest go to downloadFileList when
        /// their original file or large thumbnail is missing on disk. Exceptions are logged and
        /// rethrown.
        /// </summary>
        private void GetRecoveryPreinstallContentList(ref List<Content> urlSyncList, ref Dictionary<string, string> page, ref List<Content> downloadFileList)
        {
            try
            {
                bool isFrame;
                bool result = ArtScreenAPI.IsExistFrameTVFlag(out isFrame);
                // Leaves all three lists untouched when the flag query succeeds and says this is
                // not a frame; a failed query still goes on.
                if (result && isFrame == false)
                    return;

                List<Content> preinstallContentList;
                if (DBControl.Instance.GetPreinstallContentList(out preinstallContentList))
                {
                    foreach (Content content in preinstallContentList)
                    {
                        bool isUpdatedContent;
                        if (StorageControl.Instance.NeedUpdatePreinstallContent(content, null, out isUpdatedContent))
                        {
                            ArtLog.E("[SyncArt] Need sync url for preinstall contentID : " + content.ContentID);

                            // The first PageVersion seen for a PageID is kept; later items on the
                            // same page only add to urlSyncList.
                            if (!page.ContainsKey(content.PageID))
                            {
                                page.Add(content.PageID, content.PageVersion);
                            }

                            urlSyncList.Add(content);
                        }
                        else
                        {
                            string originalPath;
                            string smallThumbPath;
                            string largeThumbPath;

                            DataUtil.GetContentPath(content.ContentID, true, out originalPath, out smallThumbPath, out largeThumbPath);

                            // The small thumbnail path is not checked, so an item with only that
                            // file missing is not downloaded.
                            if (File.Exists(originalPath) == false
                                || File.Exists(largeThumbPath) == false)
                            {
                                ArtLog.E("[SyncArt] Need download file! originalPath(" + originalPath + "),smallThumbPath(" + largeThumbPath + ")");
                                downloadFileList.Add(content);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Builds the recovery lists, then either refreshes detail data per page and downloads what
        /// it returns, or downloads files directly. The branches are exclusive, so files needing
        /// only a download are queued only when no page needs a URL sync.
        /// </summary>
        internal async Task CheckPreinstalledContentAsync()
        {
            try
            {
                Dictionary<string, string> page = new Dictionary<string, string>();
                List<Content> urlSyncList = new List<Content>();
                List<Content> downloadFileList = new List<Content>();

                GetRecoveryPreinstallContentList(ref urlSyncList, ref page, ref downloadFileList);

                if (page.Count != 0)
                {
                    bool detailsAllResult = true;

                    foreach (KeyValuePair<string, string> item in page)
                    {
                        ServerGetDetails details = new ServerGetDetails(item.Key, item.Value, urlSyncList);
                        bool isSuccess = await details.RequestSyncServerDataAsync();
                        ArtLog.E(string.Format("        [page][{0}][{1}][{2}] Count({3})", item.Key, item.Value, isSuccess, details.ContentList.Count));
                        detailsAllResult &= isSuccess;

                        // A page that fails or returns no content is skipped and the rest go on.
                        // Each kept page sends a details update to DataManager and a download
                        // command to this manager.
                        if (isSuccess == true && details.ContentList.Count != 0)
                        {
                            DataManager.Instance.RequestCommand(new DataUpdateDetailsCommand(details, item.Key, item.Value, false));
                            Instance.RequestCommand(new ServerDownloadContentCommand(details.ContentList));
                            // Blocks for 100 ms between pages, spacing out the commands sent for
                            // consecutive pages.
                            Task.Delay(100).Wait();
                        }
                    }
                }
                else if (downloadFileList.Count != 0)
                {
                    ArtLog.E("[SyncArt] 5-2. download file!");
                    Instance.RequestCommand(new ServerDownloadContentCommand(downloadFileList));
                }
                else
                {
                    ArtLog.E("[SyncArt] 5-3. No need preinstalled content recovery.");
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Syncs purchased content only when the account's update date differs from the stored
        /// UserInfoVersion; a stored "-1" also forces a fetch. For example, stored "A" with server
        /// "B" leads to an account-info fetch, while stored "B" with server "B" does nothing. If
        /// the update-date request fails, nothing is sent.
        /// </summary>
        internal async Task PurchasedContentAsync()
        {
            try
            {
                ServerGetUserAccountInfo userAccountInfo = null;
                bool updateUserAccountInfo = false;
                ServerGetUserAccountUpdate userAccountUpdate = new ServerGetUserAccountUpdate();
                bool updateResult = await userAccountUpdate.RequestSyncServerDataAsync();
                string dbVersion;
                DBControl.Instance.GetBasicInfoValue(out dbVersion, "UserInfoVersion");
                ArtLog.I("[ServerSyncUserAccountInfo] 6-1-1 userAccountUpdate.UpdateDate(" + userAccountUpdate.UpdateDate + "), dbVersion(" + dbVersion + ")");
                if (updateResult)
                {
                    if (dbVersion == "-1" || dbVersion != userAccountUpdate.UpdateDate)
                    {
                        userAccountInfo = new ServerGetUserAccountInfo();
                        if (!await userAccountInfo.RequestSyncServerDataAsync())
                        {
                            ArtLog.I("[ServerSyncUserAccountInfo] ServerSyncUserAccountInfo sync fail!");
                            return;
                        }

                        ArtLog.I("[ServerSyncUserAccountInfo] 6-1-2 UserAccountInfoList.count( " + userAccountInfo.UserAccountInfoList.Count + "), Page.Count(" + userAccountInfo.Page.Count + ")");
                        // An empty purchased list or page map returns early, so the completion
                        // command below is not sent.
                        if (userAccountInfo.purchagedContentIDList.Count == 0 || userAccountInfo.Page.Count == 0)
                        {
                            ArtLog.I("[ServerSyncUserAccountInfo] ServerSyncUserAccountInfo info Count == 0 ");
                            return;
                        }

                        updateUserAccountInfo = true;
                        foreach (KeyValuePair<string, string> item in userAccountInfo.Page)
                        {
                            ServerGetDetails details = new ServerGetDetails(item.Key, item.Value, null);

                            bool isSuccess = await details.RequestSyncServerDataAsync();
                            ArtLog.E(string.Format("        [page][{0}][{1}][{2}] Count({3})", item.Key, item.Value, isSuccess, details.ContentList.Count));

                            if (isSuccess == true && details.ContentList.Count != 0)
                            {
                                DataManager.Instance.RequestCommand(new DataUpdateDetailsCommand(details, item.Key, item.Value, false));
                                Instance.RequestCommand(new ServerDownloadContentCommand(details.ContentList));
                                Task.Delay(100).Wait();
                            }
                        }
                    }
                }
                // Set only after account info was fetched with pages, so per-page detail failures
                // above do not stop the completion command that carries the new update date.
                if (updateUserAccountInfo)
                {
                    DataManager.Instance.RequestCommand(new DataCompleteSyncUserAccountCommand(userAccountUpdate.UpdateDate, userAccountInfo.UserAccountInfoList));
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Returns Member or Nonmember from the fetched subscription list. Before that it may reset
        /// the auto free trial, poll for a new subscription, and sync device subscription status
        /// for SSO logins. Exceptions are logged and rethrown.
        /// </summary>
        internal async Task<string> SyncSubscribeStatusAsync(bool isSSOLoginStatus, string subscriptionID, bool languageChanged)
        {
            string memberType = ServerDefine.MemberType.Nonmember;
            AutoFreeTrialResetResponse autoFreeTrialResetResponse = null;

            try
            {
                // The reset response is kept so the flag can be removed at the end, but only if
                // the reset returned a response.
                if (DataUtil.IsNeedToResetAutoFreeTrial())
                {
                    ArtLog.I("[SyncArt] 0-2. reset auto free trial");
                    autoFreeTrialResetResponse = await ResetAutoFreeTrialAsync();
                }

                ArtLog.I("[SyncArt] 0-3. sync ArtServerSyncSubscriptionUserList");
                ServerGetSubscriptionUserList subscriptionUserList = new ServerGetSubscriptionUserList(isSSOLoginStatus);
                bool result = await subscriptionUserList.RequestSyncServerDataAsync();

                // With a subscriptionID, polls until both the account and that item report
                // IsSubscribed "Yes", refetching after each 1-second wait. At most 120 refetches
                // follow the first request, and the last result is used either way.
                if (!string.IsNullOrEmpty(subscriptionID))
                {
                    ArtLog.I("[SyncArt] 0-4-1. sync ArtServerSyncSubscriptionUserList");
                    // wait until subscribe is completed (retry 2min)
                    for (int i = 0; i < 120; i++)
                    {
                        if (result)
                        {
                            SubscriptionUserData userData = subscriptionUserList.SubscriptionUserData;
                            SubscriptionUser subscriptionUserItem = userData?.SubscriptionUserList?.Find(x => x.ID == subscriptionID);

                            ArtLog.E("[SyncArt] 0-4-1-1 userData : " + userData?.IsSubscribed + " , subscriptionUserItem: " + subscriptionUserItem?.IsSubscribed);
                            if (userData?.IsSubscribed == "Yes")
                            {
                                if (subscriptionUserItem?.IsSubscribed == "Yes")
                                {
                                    ArtLog.E("[SyncArt] 0-4-1-2 " + subscriptionID + " is IsSubscribed? Yes! ");
                                    break;
                                }
                            }
                        }
                        // retry if not subscribed
                        await Task.Delay(1000);
                        result = await subscriptionUserList.RequestSyncServerDataAsync();
                    }
                }

                // Member needs the account to be subscribed and any item in the list to be
                // subscribed, not necessarily subscriptionID. A failed fetch leaves Nonmember.
                if (result)
                {
                    ArtLog.I("[SyncArt] 0-4-2. sync ArtServerSyncSubscriptionUserList");
                    DataManager.Instance.RequestCommand(new DataCompleteSyncSubscriptionUserListCommand(subscriptionUserList, DataCompleteSyncSubscriptionUserListCommand.Type.ServerSync));

                    if (subscriptionUserList.SubscriptionUserData.IsSubscribed == ServerDefine.Yes)
                    {
                        if (subscriptionUserList.SubscriptionUserData.SubscriptionUserList?.Find(x => x.IsSubscribed == ServerDefine.Yes) != null)
                            memberType = ServerDefine.MemberType.Member;
                        else
                            ArtLog.E("item is null!!");
                    }
                }

                if (isSSOLoginStatus == true)
                {
                    ArtLog.I("[SyncArt] 0-4-3-1. sync ArtServerSyncDeviceSubscriptionStatus");
                    ServerGetDeviceSubscriptionStatus deviceSubscriptionStatus = new ServerGetDeviceSubscriptionStatus();
                    if (await deviceSubscriptionStatus.RequestSyncServerDataAsync())
                    {
                        ArtLog.I("[SyncArt] 0-4-3-2. sync ArtServerSyncDeviceSubscriptionStatus");

                        DataManager.Instance.RequestCommand(new DataCompleteSyncDeviceSubsciptionStatusCommand(deviceSubscriptionStatus));
                    }
                }

                // The flag is removed only after a reset response and a status showing the trial
                // available but not active.
                if (autoFreeTrialResetResponse != null && CheckValidAutoFreeTrialStatus(subscriptionUserList.SubscriptionUserData))
                {
                    ArtLog.I("[SyncArt] 0-5. remove flag");
                    StorageControl.Instance.RemoveResetFlag();
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                throw ex;
            }
            ArtLog.I("[SyncArt] memberType(" + memberType + ")");
            return memberType;
        }

        /// <summary>
        /// Both counter methods change and log the value inside lockObj, so updates from the two
        /// callbacks do not interleave.
        /// </summary>
        private void IncreaseAmbientServerSyncReferenceCount()
        {
            lock (lockObj)
            {
                ArtLog.E(string.Format("Increase ambient server sync reference count to [{0}]", ++ambientServerSyncReferenceCount));
            }
        }

        private void DecreaseAmbientServerSyncReferenceCount()
        {
            lock (lockObj)
            {
                ArtLog.E(string.Format("Decrease ambient server sync reference count to [{0}]", --ambientServerSyncReferenceCount));
            }
        }

        /// <summary>
        /// Runs when a content-DB sync requested in the ambient branch finishes. Whatever the
        /// status, it lowers the pending count and, on ambient lite sets, raises a lifestyle-cycle
        /// check once none are pending. For example, two syncs raise the count to 2; the first
        /// finish leaves 1 with no event, and the second leaves 0 and sends the event.
        /// </summary>
        private void ContentDBSyncFinishedCallback(object o, bool status)
        {
            ArtLog.E("Content db sync finished !!");
            bool zero = false;

            DecreaseAmbientServerSyncReferenceCount();
            lock (lockObj)
            {
                // Decrement and read take the lock separately, so zero reflects the count at this
                // second lock; any count at or below zero counts as zero.
                zero = (ambientServerSyncReferenceCount > 0) ? false : true;
            }

            if (SystemInfoUtil.IsAmbientLiteSupport && zero == true)
            {
                ArtLog.E("Check Lifestyle lifeCycle  !! this is Ambient LITELITELITELITELITE !!");
                DataEventMessage msg = new DataEventMessage();
                msg.AddItem("mode", DataExitMode.ServerSyncExitTimer);

                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.CheckLifeStyleCycle, msg));
            }
        }

        /// <summary>
        /// Returns the server response, or null when the request fails, the response is missing, or
        /// the reset counter is over. In that last case the stored reset flag is removed here, so
        /// the caller does not remove it again.
        /// </summary>
        public async Task<AutoFreeTrialResetResponse> ResetAutoFreeTrialAsync()
        {
            ArtLog.E("Reset Start");
            ServerPutAutoFreeTrialReset autoFreeTrialReset = new ServerPutAutoFreeTrialReset();
            if (await autoFreeTrialReset.RequestSyncServerDataAsync() && autoFreeTrialReset.Response != null)
            {
                ArtLog.E("Result: " + autoFreeTrialReset.Response.Result + " , ResultCode: " + autoFreeTrialReset.Response.ResultCode);
                string resultCode = autoFreeTrialReset.Response.ResultCode;

                // The KPI event goes out for every response received, before the result is
                // checked.
                SendFreeTrailResetKPI(autoFreeTrialReset.Response.Result, resultCode);

                if (autoFreeTrialReset.Response.Result != "success"
                    && resultCode == "40005") // result: fail, errorCode: 40005(Reset counter is Over)
                {
                    ArtLog.E("SyncAutoFreeTrialReset fail : (reset counter over)");
                    StorageControl.Instance.RemoveResetFlag();
                    autoFreeTrialReset.Response = null;
                }
            }
            return autoFreeTrialReset.Response;
        }

        /// <summary>
        /// A null userData compares unequal to both strings, so it yields false.
        /// </summary>
        public bool CheckValidAutoFreeTrialStatus(SubscriptionUserData userData)
        {
            //[Conditional] AutoFreeTrialAvailable : Yes  &  IsAutoFreeTrial : No
            ArtLog.I("AutoFreeTrialAvailable : (" + userData?.AutoFreeTrialAvailable + "), IsAutoFreeTrial : (" + userData?.IsAutoFreeTrial + ")");
            if (userData?.AutoFreeTrialAvailable == "Yes"
                && userData?.IsAutoFreeTrial == "No")
            {
                ArtLog.E("Normal state");

                return true;
            }
            ArtLog.E("Auto Free Trial state is abnormal");
            return false;
        }

        /// <summary>
        /// Writes result and code into the shared EV027 event object and sends it, so each call
        /// overwrites the previous values.
        /// </summary>
        private static void SendFreeTrailResetKPI(string result, string resultCode)
        {
            KPILog.Instance.EV027_FREE_TRAIL_RESET.Result = result;
            KPILog.Instance.EV027_FREE_TRAIL_RESET.ResultCode = resultCode;
            KPILog.Instance.EV027_FREE_TRAIL_RESET.SendKPILog(KPIServiceType.Art);
        }
    }
}
