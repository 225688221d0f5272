/*
 * Runs app sync and app installs as a singleton, and feeds per-store-id progress to registered UI
 * listeners. SyncStart arms a timer on the event thread. OnTimer then works on a parallel thread:
 * on first use it creates the shared AppManager and subscribes the sync callbacks, and it starts
 * one sync once APPSYNC_ENABLED is 1. If sync is not yet enabled, the APPSYNC_ENABLED listener
 * calls SyncStart again when the value turns to 1. Listeners are held by weak reference per store
 * id. A change to BUNDLE_DATA_LOCAL is read as a store id whose install completed.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;

using System.Collections.Generic;


namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class AppSyncManager : Singleton<AppSyncManager>, IConfigStrListener, ITimer, IConfigIntListener
    {
        /// <summary>
        /// Passed to GetTimer only when the timer is first created.
        /// </summary>
        static readonly uint TIMER_DELAY = 5000;

        /// <summary>
        /// Created lazily by SyncStart and reused on later calls, which restart it.
        /// </summary>
        private CSTimer timer = null;

        /// <summary>
        /// Allows at most one AppSync request; it is reset only when AppSync throws, so a later
        /// tick can retry.
        /// </summary>
        private bool appsyncRequested = false;

        /// <summary>
        /// Keyed by store id; also the lock object for every access in these methods except the
        /// reads in UnregisterAppSyncListener's lambdas, which run inside the lock.
        /// </summary>
        private Dictionary<string, AppSyncData> appSyncDic = new Dictionary<string, AppSyncData>();
        
        /// <summary>
        /// ProgressImg appends a two-digit progress value or "100", then ".png".
        /// </summary>
        private static readonly string LOADING_UI_COMMON_RES_PATH = "/usr/share/resources/image/component/c_progresscircle/circle_progress_black_s/circle_progress_blacks_";
        private bool appSyncState = false;

        private AppManager appManager = null;

        static private AppDB appDB = new AppDB();

        /// <summary>
        /// Starts at -1 so the first change to 1 passes the inequality check.
        /// </summary>
        private int prevValue = -1;

        /// <summary>
        /// Holds the last install callback event per store id; it is never cleared here.
        /// </summary>
        private Dictionary<string, AppManager.CallBackEventType> appInstallState = new Dictionary<string, AppManager.CallBackEventType>();

        /// <summary>
        /// The constructor registers for BUNDLE_DATA_LOCAL and the finalizer unregisters.
        /// </summary>
        private AppSyncManager()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.BUNDLE_DATA_LOCAL, this);
        }

        ~AppSyncManager()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.BUNDLE_DATA_LOCAL, this);
        }

        /// <summary>
        /// Returns true only when the database reports WASDBSyncState.Ok; any exception is logged
        /// and yields false.
        /// </summary>
        public static bool CheckAppsSyncState()
        {
            try
            {
                WASDBSyncState syncState;
                appDB.GetDBSyncStatus(out syncState);
                FSLogger.Debug("syncState:%s1", FSLogger.GetEnumName(syncState));
                if (syncState == WASDBSyncState.Ok)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Store ids without an entry in appSyncDic are ignored.
        /// </summary>
        internal void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            FSLogger.Debug("OnAppInstallChange : %s1", storeId);
            lock (appSyncDic)
            {
                if (appSyncDic.ContainsKey(storeId))
                {
                    appSyncDic[storeId].InvokeInstallcomplete();
                }
            }
        }

        internal bool GetAppSyncState()
        {
            FSLogger.Debug("appSyncState:%s1", appSyncState ? "T" : "F");
            return appSyncState;
        }

        /// <summary>
        /// The timer work is queued through FSEventManager.Send. If a timer already exists, it is
        /// stopped and started again, so each call restarts the delay.
        /// </summary>
        internal void SyncStart()
        {
            FSEventManager.Send(delegate (FSEventManager.Object o) {
                if (timer == null)
                {
                    timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    timer.SetHandler(this);
                }
                else
                {
                    timer.Stop(true);
                }
                timer.Start();
            });
        }

        public bool OnTimer()
        {
            // The sync work runs on a parallel thread so the timer callback returns at once.
            FSParallelThread.Task(o =>
            {
                try
                {
                    using (new CheckTime("AppSyncManager:Start AppSync"))
                    {
                        if (appManager == null)
                        {
                            // Registered only while appManager is still null, that is, on the
                            // first tick.
                            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.APPSYNC_ENABLED, this);

                            // Initialize AppManager
                            appManager = new AppManager();
                            appManager.SyncResultNotify += CbSyncResult;
                            appManager.SyncListNotify += CbSyncList;
                        }

                        // This local shadows the appSyncState field, which stays unchanged here.
                        int appSyncState;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.APPSYNC_ENABLED, out appSyncState);
                        
                        FSLogger.Error("SyncState %d1", appSyncState);
                        // Sync starts only when the config value is exactly 1 and no request has
                        // been made yet.
                        if (appSyncState == 1
                            && appsyncRequested == false)
                        {
                            appsyncRequested = true;
                            AppSyncStart();
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return null;
            });
            return false;
        }

        void AppSyncStart()
        {
            using (new CheckTime("AppSyncManager:Start AppSync"))
            {
                try
                {
                    // Cleared before the call, so the flag stays false until CbSyncResult reports
                    // Success.
                    appSyncState = false;
                    appManager.AppSync(IntPtr.Zero);
                }
                catch (Exception ex)
                {
                    appsyncRequested = false;
                    FSLogger.Exception(ex);
                }
            }
        }

        /// <summary>
        /// For example, 5 gives "05", 42 gives "42", and 100 or more gives "100". A negative value
        /// is logged but still formatted, so -3 gives "-03".
        /// </summary>
        internal void ProgressImg(int progress, out string progressImg)
        {
            FSLogger.Debug("progress: %d1", progress);
            
            if (progress < 0)
            {
                FSLogger.Error("Wrong progress value: %d1", progress);
            }
            progressImg = "";
            if (progress < 100)
            {
                progressImg = LOADING_UI_COMMON_RES_PATH + progress.ToString("D2") + ".png";
            }
            else
            {
                progressImg = LOADING_UI_COMMON_RES_PATH + "100.png";
            }

            FSLogger.Debug("progressImg:%s1", progressImg);
        }

        /// <summary>
        /// An absent store id gets a placeholder entry: not dimmed, progress 0, empty image. The
        /// listener is stored as a weak reference, so registration does not keep it alive.
        /// </summary>
        public void RegisterAppSyncListener(string storeId, IAppSync listener)
        {
            FSLogger.Debug("");
            lock (appSyncDic)
            {
                if (!appSyncDic.ContainsKey(storeId))
                {
                    FSLogger.Debug("storeId:%s1 / listener:%s2", storeId, listener != null ? listener.ToString() : null);
                    appSyncDic.Add(storeId, new AppSyncData(false, 0, "", appSyncDic));
                }

                appSyncDic[storeId].listListener.Add(new global::System.WeakReference<IAppSync>(listener));
            }
        }

        public void UnregisterAppSyncListener(string storeId, IAppSync listener)
        {
            FSLogger.Debug("");
            lock (appSyncDic)
            {
                if (!appSyncDic.ContainsKey(storeId))
                {
                    return;
                }

                FSLogger.Debug("InstanceID:%s1 / listener:%s2", storeId, listener?.ToString());

                // Listeners are matched by reference identity. A second pass then drops references
                // whose targets are already collected.
                appSyncDic[storeId].listListener.RemoveAll(item => (object)Ext.Get(item) == (object)listener);
                
                // Remove rest of item has garbaged weak referecne target by GC.
                appSyncDic[storeId].listListener.RemoveAll(item => Ext.Get(item) == null);
                // An entry with no listeners left is removed with its progress data. A later sync
                // callback would create it again.
                if (appSyncDic[storeId].listListener.Count == 0)
                {
                    appSyncDic.Remove(storeId);
                }
            }
        }

        /// <summary>
        /// The check and the install run on a thread-pool task. Recording InstallStart before
        /// Install makes a repeated call for the same id fail the availability check until a
        /// terminal event arrives. Each install uses its own AppManager with InstallNotify as its
        /// callback.
        /// </summary>
        internal void AppInstallByStoredId(string storedId)
        {
            using (new CheckTime("AppSyncManager:AppInstall"))
            {
                FSLogger.Debug("AppInstall");
                global::System.Threading.Tasks.Task.Run(() => 
                {
                    if (IsAvailableToInstallByStoredId(storedId))
                    {
                        SetAppInstallState(storedId, AppManager.CallBackEventType.InstallStart);
                        FSLogger.Debug("AppInstall! storedId:%s1", storedId);
                        AppManager.InstallEventHandler handler = InstallNotify;
                        InstallControl installControl = new InstallControl(storedId);
                        FSLogger.Debug("=> installControl.Id:%s1", installControl.Id);

                        AppManager appManager = new AppManager();
                        appManager.Install(installControl, handler);
                    }
                });
            }
        }

        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.BUNDLE_DATA_LOCAL:
                    OnAppInstallChange(key, changedValue);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Only a change to 1 from a different value acts. The listener then unregisters itself,
        /// and OnTimer does not register it again once appManager exists, so this path fires at
        /// most once.
        /// </summary>
        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.APPSYNC_ENABLED:
                    if (prevValue != changedValue && changedValue == 1)
                    {
                        prevValue = changedValue;
                        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.APPSYNC_ENABLED, this);
                        SyncStart();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
