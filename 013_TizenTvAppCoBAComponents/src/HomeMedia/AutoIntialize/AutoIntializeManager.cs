/*
 * Restores a saved set of home-screen tiles after a clone restore and wipes guest history at hotel
 * check-out. The constructor reads a component list from the clone backup file and creates a retry
 * timer. Initialize then subscribes to power, launcher and config events. The launcher-load event
 * and wake from standby walk that list through AppRestoreChecker, which adds each entry to the
 * launcher. When a web app cannot be placed yet, it leaves iTileCounter on that entry and the
 * timer calls it again. The static flags, computed once at construction, decide whether the
 * restore path or the plain hotel defaults path runs.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.HomeSideBar.CloneService;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using Tizen.Tv.App.CoBA.Components.Hotel.MobileConnection;
using Tizen.Tv.App.CoBA.Components.Hotel.UrlLauncher;

namespace Tizen.Tv.App.CoBA.Components.HomeMedia.AutoIntialize
{
    /// <summary>
    /// Singleton that receives its own timer ticks, launcher events, config changes and power
    /// changes. Construction must come before Initialize, and Initialize before Deinitialize, since
    /// the listeners and powerManager are set up in that order.
    /// </summary>
    class AutoIntializeManager : Singleton<AutoIntializeManager>, ITimer, OnBPIListener, IConfigIntListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Retry timer created in the constructor but started only by OnBPIEvent or OnPowerChange;
        /// cleared to null by Deinitialize.
        /// </summary>
        private CSTimer timer = null;
        /// <summary>
        /// Component ids read line by line from the clone backup file, in tile order; stays empty
        /// when that file is missing.
        /// </summary>
        private readonly List<string> restorelist = new List<string>();
        /// <summary>
        /// Resume index into restorelist: entries below it have already been handled, so each retry
        /// continues from the first unfinished entry.
        /// </summary>
        private int iTileCounter = 0;
        private FSPowerManager powerManager = null;
        /// <summary>
        /// Passed to GetTimer as the delay between restore retries.
        /// </summary>
        private static readonly uint TIMER_DELAY = 1500;
        /// <summary>
        /// Set by RestoreAppLayerCacheFile during construction and read afterwards to choose
        /// between the restore path and the hotel defaults path.
        /// </summary>
        static private bool isAutoInitializeEnabled;
        /// <summary>
        /// Lets the launcher-load branch in OnBPIEvent delete user history only once for the life
        /// of the process.
        /// </summary>
        static private bool isUserDataCleared;

        /// <summary>
        /// RestoreAppLayerCacheFile runs first because it sets isAutoInitializeEnabled, which the
        /// event handlers rely on later.
        /// </summary>
        private AutoIntializeManager()
        {
            isUserDataCleared = false;
            RestoreAppLayerCacheFile();
            // The list is loaded whether or not auto-initialize is enabled; the handlers check the
            // flags before acting on it.
            LoadAppLayerCache(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE, ref restorelist);

            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
        }

        public void Initialize()
        {
            FSLogger.InfoC("Initialize: Register for events");
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
            BPIFactory.GetInstance().RegisterEvent(this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SMARTHOTEL_HOTEL_STATUS, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.INIT_STATUS_FACTORY, this);
        }

        public void Deinitialize()
        {
            FSLogger.InfoC("Deinitialize: Unregister for events & stop timer");
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.INIT_STATUS_FACTORY, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SMARTHOTEL_HOTEL_STATUS, this);
            BPIFactory.GetInstance().UnregisterEvent(this);
            // powerManager is only assigned in Initialize, so this call needs Initialize to have
            // run first.
            powerManager.RemoveListener(this);
            powerManager = null;
            if (null != timer)
            {
                timer.Stop();
                timer.Delete();
                timer = null;
            }
        }

        /// <summary>
        /// Returns AppRestoreChecker's result: true while some entry is still pending, false once
        /// the whole list has been processed.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.InfoC("OnTimer: %d1 , %d2", iTileCounter, restorelist.Count);
            return AppRestoreChecker();
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC("BPIEvent type: %s1 , %d1 , %d2", e.ToString(), iTileCounter, restorelist.Count);
            // Only launcher-load completion is handled; every other BPI event is just logged.
            if (BPIEvent.LAUNCHER_LOAD_COMPLETED == e)
            {
                // Entries remain and the restore source marks a clone restore, so the tile restore
                // is started (or restarted) on the timer instead of running inline here.
                if (iTileCounter < restorelist.Count && true == IsCloneRestore())
                {
                    string strRestoreSourceDevice;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_B2B_RESTORE_SOURCE_DEVICE, out strRestoreSourceDevice);
                    // A value such as "B2BTVRestore_X_Y" is split on '_' into
                    // {"B2BTVRestore","X","Y"} for the KPI event. It is first rewritten to
                    // "B2BTVRestore", which no longer matches the "_" prefix, so the KPI is sent
                    // once while IsCloneRestore still returns true.
                    if (false == string.IsNullOrWhiteSpace(strRestoreSourceDevice)
                        && true == strRestoreSourceDevice.StartsWith("B2BTVRestore_"))
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.STR_B2B_RESTORE_SOURCE_DEVICE, "B2BTVRestore");
                        string[] arguments = strRestoreSourceDevice.Split('_');
                        Singleton<HotelKPIManager>.GetInstance().SendCloneKPIEvent(arguments);
                    }
                    FSLogger.InfoC("Restart timer");
                    // Stop before Start restarts the delay from now, even if the timer was already
                    // running.
                    timer.Stop();
                    timer.Start();
                }
                else if (false == isUserDataCleared)
                {
                    DeleteUserHistory();
                    isUserDataCleared = true;
                }

                // With auto-initialize off and no clone restore, the hotel default components are
                // added according to hotel config. Mobile connection is added when supported, and
                // the URL launcher when the widget mode is 1.
                if (false == isAutoInitializeEnabled && false == IsCloneRestore())
                {
                    bool isMobileConnectionSupported;
                    HotelConfigAdapter.GetInstance().GetConfigBool(HotelConfigAdapter.BoolKey.MobileConnectionSupport, out isMobileConnectionSupported);
                    if (true == isMobileConnectionSupported)
                    {
                        InsertComponent(CompMobileConnection.CLASS_ID);
                    }
                    int hotelWidgetMode;
                    HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.HotelWidgetMode, out hotelWidgetMode);
                    if (1 == hotelWidgetMode)
                    {
                        InsertComponent(CompUrlLauncher.CLASS_ID);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a component to the app list only if it is not already there. Any exception is
        /// logged and swallowed, so a failed insert does not abort OnBPIEvent.
        /// </summary>
        static private void InsertComponent(string strComponentId)
        {
            FSLogger.InfoC("InsertComponent %s1, in AppListManager", strComponentId);
            try
            {
                AppListManager appListManager = new AppListManager(null);
                if (false == appListManager.CheckComponent(strComponentId))
                {
                    FSLogger.InfoC("%s1 NOT present in AppListManager", strComponentId);
                    appListManager.InsertComponent(null, strComponentId, false, null);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("InsertComponent %s1, in AppListManager , ERROR: %s2", strComponentId, e.Message);
            }
        }

        public void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            FSLogger.InfoC("PowerManager.State.CurrentState: %s1 , PowerManager.State.PreviousState: %s2", curState.ToString(), prevState.ToString());

            // Only the transition out of STANDBY_TO_ACTIVE is acted on; all other power changes
            // return immediately.
            if (false == prevState.Equals(FSPowerManager.State.STANDBY_TO_ACTIVE))
            {
                return;
            }
            // Without auto-initialize, waking up just clears user history when the check-in status
            // reads 0.
            if (false == isAutoInitializeEnabled)
            {
                int mCheckInStatus;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SMARTHOTEL_HOTEL_STATUS, out mCheckInStatus);
                FSLogger.InfoC("Check-in status: %d1", mCheckInStatus);
                if (mCheckInStatus == 0)
                {
                    DeleteUserHistory();
                }
                return;
            }
            // After wake-up the restore runs again from the first entry. A first pass runs inline,
            // and the timer is started only if that pass reports an entry still pending.
            if (0 < restorelist.Count && false == IsCloneRestore())
            {
                FSLogger.InfoC("AutoInitialize after OnPowerResuming started");
                iTileCounter = 0;
                if (true == AppRestoreChecker())
                {
                    timer.Stop();
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Only the two keys registered in Initialize are expected; any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("Vconf changed..");

            switch (key)
            {
                case FSConfigAdapter.IntKey.SMARTHOTEL_HOTEL_STATUS:
                    if (changedValue == 0)
                    {
                        DeleteUserHistory();
                    }
                    break;
                case FSConfigAdapter.IntKey.INIT_STATUS_FACTORY:
                    // When factory init status becomes 1 and the restore source is "FACTORY", the
                    // source is cleared before the KPI is sent. A repeated notification then finds
                    // it empty and sends nothing.
                    if (1 == changedValue)
                    {
                        string strRestoreSourceDevice;
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_B2B_RESTORE_SOURCE_DEVICE, out strRestoreSourceDevice);
                        if (false == string.IsNullOrWhiteSpace(strRestoreSourceDevice)
                            && true == strRestoreSourceDevice.Equals("FACTORY"))
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.STR_B2B_RESTORE_SOURCE_DEVICE, string.Empty);
                            Singleton<HotelKPIManager>.GetInstance().SendCloneKPIEvent(new string[] { strRestoreSourceDevice });
                        }
                    }
                    break;
                default:
                    throw new Exception("Unknown key:" + key);
            }
        }

        /// <summary>
        /// Replaces the list contents with one entry per line of the file, blank lines included. A
        /// missing file leaves the list untouched.
        /// </summary>
        private static void LoadAppLayerCache(string strFileName, ref List<string> list)
        {
            FSLogger.InfoC("strFileName: %s1", strFileName);

            if (false == FSFile.Exists(strFileName))
            {
                FSLogger.ErrorC("No clone backup file");
                return;
            }

            list.Clear();
            using (FSStreamReader reader = new FSStreamReader(strFileName))
            {
                while (false == reader.EndOfStream())
                {
                    string componentId = reader.ReadLine();
                    list.Add(componentId);
                    FSLogger.InfoC("LoadApps: %s1", componentId);
                }
            }
        }

        /// <summary>
        /// Sets isAutoInitializeEnabled, then copies the cache files only when auto-initialize is
        /// on and no clone restore is in progress.
        /// </summary>
        private static void RestoreAppLayerCacheFile()
        {
            isAutoInitializeEnabled = CheckAutoIntializeEnabled();
            if (false == isAutoInitializeEnabled)
            {
                return;
            }

            if (IsCloneRestore())
            {
                return;
            }

            AutoInitialize();
        }

        /// <summary>
        /// The prefix test matches both "B2BTVRestore" and "B2BTVRestore_..." values. That is why
        /// the rewrite in OnBPIEvent keeps this returning true until AppRestoreChecker clears the
        /// source.
        /// </summary>
        static private bool IsCloneRestore()
        {
            bool ret = false;
            string restoreType;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STR_B2B_RESTORE_SOURCE_DEVICE, out restoreType);
            if ((false == string.IsNullOrWhiteSpace(restoreType)) 
                && (true == restoreType.StartsWith("B2BTVRestore")))
            {
                ret = true;
            }
            FSLogger.InfoC("IsCloneRestore: %s1", ret.ToString());
            return ret;
        }

        /// <summary>
        /// Both the config flag and the clone backup file must be present; either one missing
        /// disables auto-initialize.
        /// </summary>
        static private bool CheckAutoIntializeEnabled()
        {
            bool ret = false;

            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.APP_INIT_ENABLED, out ret);
            if (false == ret)
            {
                FSLogger.InfoC("AutoInitialize Disabled");
                return false;
            }

            if (false == FSFile.Exists(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE))
            {
                FSLogger.InfoC("No Clone Backup file");
                return false;
            }

            return true;
        }

        /// <summary>
        /// APP_INIT_START acts as a done marker, so the copy happens at most once across runs once
        /// it succeeds.
        /// </summary>
        static private void AutoInitialize()
        {
            bool bDone;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.APP_INIT_START, out bDone);
            if (bDone)
            {
                FSLogger.InfoC("AutoInitialize already done.");
                return;
            }

            bool bRet = Util.CopyFile(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE + ".1", DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".1");
            // The &= operator still runs the second copy when the first fails. The marker is set
            // only when both copies succeed, so a failure is retried at the next construction.
            bRet &= Util.CopyFile(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE + ".2", DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".2");
            if (!bRet)
            {
                FSLogger.ErrorC("AutoInitialize failed.");
            }
            else
            {
                FSConfigAdapter.GetInstance().SetConfigBool(FSConfigAdapter.BoolKey.APP_INIT_START, true);
                FSLogger.InfoC("AutoInitialize completed...");
            }
        }

        static public void DeleteUserHistory()
        {
            FSLogger.InfoC("Deleting user history");
            // clean data of cloud AI
            ContextAwareManager.ResetData();

            Dictionary<string, string> keyValue = new Dictionary<string, string> { { "reset_cache", "search" } };
            // Three reset requests (search, apps, internet) are written one after another to the
            // same REQUEST_RESET key, each as a JSON object such as {"reset_cache":"apps"}.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.REQUEST_RESET, Newtonsoft.Json.JsonConvert.SerializeObject(keyValue));
            keyValue = new Dictionary<string, string> { { "reset_cache", "apps" } };
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.REQUEST_RESET, Newtonsoft.Json.JsonConvert.SerializeObject(keyValue));
            keyValue = new Dictionary<string, string> { { "reset_cache", "internet" } };
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.REQUEST_RESET, Newtonsoft.Json.JsonConvert.SerializeObject(keyValue));
        }

        /// <summary>
        /// Processes entries from iTileCounter onward and returns true at the first web app that
        /// cannot be placed yet, leaving the counter on it for the next call. Example with [A (not
        /// a web app), B (web app, package unknown), C]: A is added and the counter becomes 1, then
        /// B returns true. The next call starts at B.
        /// </summary>
        private bool AppRestoreChecker()
        {
            FSLogger.InfoC("AppRestoreChecker called %d1 , %d2", iTileCounter, restorelist.Count);
            for (int i = iTileCounter; i < restorelist.Count; i++)
            {
                string strComponentId = restorelist[i];
                string strPackageName = string.Empty;
                string strClassID;
                string strStoredId;
                FSLogger.InfoC("ComponentId: %s1 , iTileCounter: %d1 , i: %d2", strComponentId, iTileCounter, i);

                Component.SeperateComponentID(strComponentId, out strClassID, out strStoredId);
                // Entries that are not web apps are counted as done even if adding them fails,
                // since ComponentAddToHome reports no result.
                if ("d/webapp" != strClassID)
                {
                    ComponentAddToHome(strComponentId);
                    iTileCounter++;
                    continue;
                }

                if (true == Singleton<WebAppCommon>.GetInstance().GetPackageName2(strStoredId, ref strPackageName))
                {
                    FSLogger.InfoC("ComponentId: %s1 , strClassID: %s2 , strStoredId: %s3 , strPackageName: %s4", strComponentId, strClassID, strStoredId, strPackageName);
                    if (false == UpdateWebApp(strComponentId, strStoredId))
                    {
                        FSLogger.InfoC("ComponentId: %s1 install failed", strComponentId);
                        return true;
                    }
                    else
                    {
                        iTileCounter++;
                        continue;
                    }
                }
                else
                {
                    FSLogger.InfoC("GetPackageName2 failed for %s1", strStoredId);
                    return true;
                }
            }

            // Every entry is handled, so user history is cleared. The restore source is reset
            // unless clone mode is on, which makes IsCloneRestore false from then on.
            DeleteUserHistory();
            FSLogger.InfoC("AppRestoreChecker completed.");
            FSLogger.InfoC("Clone mode: %s1", HotelCloneManager.bCloneMode.ToString());
            if (!HotelCloneManager.bCloneMode)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.STR_B2B_RESTORE_SOURCE_DEVICE, string.Empty);
            }
            return false;
        }

        /// <summary>
        /// Succeeds only if an installed application exists for the store id and its tile is added.
        /// Any exception counts as failure, and the ApplicationInfo is disposed either way.
        /// </summary>
        private static bool UpdateWebApp(string strComponentId, string strStoredId)
        {
            try
            {
                using (ApplicationInfo appInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(strStoredId))
                {
                    if (null != appInfo)
                    {
                        if (true == WebAppAddToHome(strComponentId, strStoredId))
                        {
                            FSLogger.InfoC("ApplicationId: %s1 , IconPath: %s2", appInfo.ApplicationId, appInfo.IconPath);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("strStoredId: %s1 , ERROR: %s2", strStoredId, e.Message);
            }
            FSLogger.InfoC("GetInstalledApplicationByStoreId or WebAppAddToHome has failed.");
            return false;
        }

        /// <summary>
        /// Fetches the web app's title, images and launch type, and stores them as preview fields
        /// under the given key. Returns false without writing anything if the lookup fails.
        /// </summary>
        static private bool SetPreview(string key, string strStoredId)
        {
            bool isSuccess = false;

            string tileTitle;
            string szFocusedImage;
            string szUnfocusedImage;
            string szLaunchType;

            if (FSWebApp.AddToHome(strStoredId, out tileTitle, out szFocusedImage, out szUnfocusedImage, out szLaunchType))
            {
                PreviewManager previewManager = new PreviewManager();

                previewManager.Set(key, "focused_icon", szFocusedImage, true);
                previewManager.Set(key, "unfocused_icon", szUnfocusedImage, true);
                previewManager.Set(key, "stored_id", strStoredId, true);
                previewManager.Set(key, "title", tileTitle, true);
                previewManager.Set(key, "type", "WebAppLauncher", false);
                isSuccess = true;
            }
            else
            {
                FSLogger.InfoC("Unanble to get %s1 webapp's WAS related details", strStoredId);
            }
            return isSuccess;
        }

        /// <summary>
        /// Returns true when the component is already in the list or was added; an exception while
        /// adding yields false.
        /// </summary>
        static private bool AddToLauncher(string strComponentId)
        {
            FSLogger.DebugC("AddToLauncher %s1", strComponentId);
            bool ret = false;
            AppListManager appListManager = new AppListManager(null);
            if (false == appListManager.CheckComponent(strComponentId))
            {
                try
                {
                    ret = appListManager.AddComponent(strComponentId, false, null);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            else
            {
                FSLogger.InfoC("Already have %s1", strComponentId);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// For "org.tizen.browser" the whole id serves as the stored id and as the starting package
        /// name; other ids are split into class and stored id. The results of the lookup,
        /// SetPreview and AddToLauncher are all ignored.
        /// </summary>
        static void ComponentAddToHome(string strComponentId)
        {
            FSLogger.InfoC("strComponentId: %s1", strComponentId);
            string szPackageName = string.Empty;
            string strStoredId;
            if (strComponentId == "org.tizen.browser")
            {
                strStoredId = szPackageName = strComponentId;
            }
            else
            {
                string strClassId;
                Component.SeperateComponentID(strComponentId, out strClassId, out strStoredId);
            }
            Singleton<WebAppCommon>.GetInstance().GetPackageName2(strStoredId, ref szPackageName);
            SetPreview(szPackageName, strStoredId);

            AddToLauncher(strComponentId);
        }

        /// <summary>
        /// Unlike ComponentAddToHome, the preview is keyed by the stored id. The launcher entry is
        /// added only after the preview was written.
        /// </summary>
        static bool WebAppAddToHome(string strComponentId, string strStoredId)
        {
            FSLogger.InfoC("strComponentId: %s1", strComponentId);
            bool ret = false;

            // Create preview for new webapp.
            try
            {
                if (true == SetPreview(strStoredId, strStoredId))
                {
                    ret = AddToLauncher(strComponentId);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSLogger.InfoC("WebAppAddToHome returning %s1", ret.ToString());
            return ret;
        }
    }
}
