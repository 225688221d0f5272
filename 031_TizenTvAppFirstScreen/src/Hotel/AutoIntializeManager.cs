/*
 * Restores a saved list of home-screen tiles from a clone backup and clears user history on a
 * hotel TV. The constructor copies the backed-up app-layer cache files into the data path when
 * auto-initialize is enabled. It then loads the component IDs into restorelist, one per line. A
 * BPI COMPLETED event, a resume from power state or the timer then drive AppRestoreChecker, which
 * adds each entry to home from iTileCounter onward and stops at the first web app it cannot add.
 * Check-in and system-service-ready config changes trigger history deletion and one-shot clone KPI
 * reports.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using Tizen.Tv.App.FirstScreen.Hotel.Common;

using static Tizen.TV.Service.CoBA.Common.FSPowerManager;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    class AutoIntializeManager : Singleton<AutoIntializeManager>, ITimer, OnBPIListener, IConfigIntListener, IListener
    {
        /// <summary>
        /// Created once in the constructor and released only in Deinitialize; restarted whenever a
        /// restore pass stops early on a web app.
        /// </summary>
        private CSTimer timer = null;
        /// <summary>
        /// Delay handed to the timer; the comments in AppRestoreChecker describe it as 1.5 seconds
        /// between retries.
        /// </summary>
        private readonly static uint TIMER_DELAY = 1500;
        /// <summary>
        /// Component IDs read from the clone backup file, in file order; stays empty when that file
        /// is missing.
        /// </summary>
        private readonly List<string> restorelist = new List<string>();
        /// <summary>
        /// Index of the next restorelist entry to process, so a retried pass resumes where the last
        /// one stopped instead of re-adding earlier tiles.
        /// </summary>
        private int iTileCounter = 0;
        /// <summary>
        /// Set once, in the constructor through RestoreAppLayerCacheFile: true only if cloning is
        /// enabled and the backup file exists.
        /// </summary>
        private static bool isAutoInitializeEnabled;
        /// <summary>
        /// Lets the COMPLETED branch of OnBPIEvent delete user history at most once per instance of
        /// this class.
        /// </summary>
        private static bool isUserDataCleared;
        private FSPowerManager powerManager = null;

        /// <summary>
        /// Order matters: RestoreAppLayerCacheFile must run first because it sets
        /// isAutoInitializeEnabled, which OnBPIEvent and OnPowerChange read later.
        /// </summary>
        private AutoIntializeManager()
        {
            isUserDataCleared = false;
            RestoreAppLayerCacheFile();
            // Reads the file without the .1/.2 suffix; the copies made just above use only the
            // suffixed files.
            LoadAppLayerCache(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE, ref restorelist);
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
        }

        /// <summary>
        /// Initialize subscribes to power changes, BPI events and two int config keys; OnChange
        /// handles exactly these two keys.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info($"Initialize: Register for events");
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
            BPIFactory.GetInstance().RegisterEvent(this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CHECK_IN_STATUS, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SYSTEM_SERVICE_READY, this);
        }

        /// <summary>
        /// Unregisters in the reverse order of Initialize, then stops and deletes the timer so no
        /// OnTimer call follows.
        /// </summary>
        public void Deinitialize()
        {
            FSLogger.Info($"Deinitialize: Unregister for events & stop timer");
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SYSTEM_SERVICE_READY, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CHECK_IN_STATUS, this);
            BPIFactory.GetInstance().UnregisterEvent(this);
            powerManager.RemoveListener(this);
            powerManager = null;
            if (null != timer)
            {
                timer.Stop(true);
                timer.Delete();
                timer = null;
            }
        }

        /// <summary>
        /// Returns AppRestoreChecker's result to the timer: true when a web app failed and the pass
        /// should be retried, false once the list is finished.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Info($"OnTimer: {iTileCounter} {restorelist.Count}");
            return AppRestoreChecker();
        }

        /// <summary>
        /// On COMPLETED, either resumes a pending clone restore or clears history once, then,
        /// outside clone restore with auto-initialize off, makes sure two optional launcher
        /// components exist.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Info($"BPIEvent type: {e} {iTileCounter} {restorelist.Count}");
            //send KPI Event
            if (e == BPIEvent.COMPLETED)
            {
                // Pending work remains only while iTileCounter has not reached the end of the list
                // and the KPI key still marks a clone restore.
                if (iTileCounter < restorelist.Count && IsCloneRestore())
                {
                    String sourceData;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.B2B_KPI, out sourceData);

                    // Example: "B2BTVRestore_a_b" is sent as {"B2BTVRestore","a","b"} and the key
                    // is rewritten to "B2BTVRestore", so the KPI is reported once while
                    // IsCloneRestore still returns true.
                    if (!string.IsNullOrWhiteSpace(sourceData) && sourceData.StartsWith("B2BTVRestore_"))
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.B2B_KPI, "B2BTVRestore");
                        string[] splitData = sourceData.Split('_');
                        Singleton<HotelKPIManager>.GetInstance().SendCloneKPIEvent(splitData);
                    }

                    FSLogger.Info($"Restart timer");
                    // Stopping before starting resets any running countdown so the next
                    // AppRestoreChecker pass comes one full delay after this event.
                    timer.Stop(true);
                    timer.Start();
                }
                else if (!isUserDataCleared)
                {
                    DeleteUserHistory();
                    isUserDataCleared = true;
                }

                // The two feature checks below each have their own try, so a failure reading one
                // setting does not skip the other component.
                if (!isAutoInitializeEnabled && !IsCloneRestore())
                {
                    AppListManager appList = new AppListManager(null);

                    try
                    {
                        // Custom feature flag that decides whether the mobile connection component
                        // should be in the app list.
                        bool val = system_info.GetCustomBoolean("com.quavilor/featureconf/ep_coba_hotel.mobile_connection_guide_support");

                        FSLogger.Info($"{"com.quavilor/featureconf/ep_coba_hotel.mobile_connection_guide_support"}: {val}");

                        if (true == val)
                        {
                            string mConnComponentId = "d/mobileconnection";
                            // The component is inserted only when absent, so repeated COMPLETED
                            // events add no duplicates.
                            if (true == appList.CheckComponent(mConnComponentId))
                            {
                                FSLogger.Info(mConnComponentId + " already there in AppListManager");
                            }
                            else
                            {
                                FSLogger.Info(mConnComponentId + " NOT present in AppListManager");
                                appList.InsertComponent(null, mConnComponentId, false, null);
                            }
                        }
                    }
                    catch (Exception excp)
                    {
                        FSLogger.Exception(excp);
                    }

                    try
                    {
                        // Only a value of exactly 1 enables the URL launcher component; any other
                        // value leaves the app list unchanged.
                        int urlLauncherSupport = system_info.GetInt(SystemInfoKeye.HIDDEN_SYSTEM_INFO_KEY_TCT_EXTENSION_URL_LAUNCHER_SUPPORT);

                        if (1 == urlLauncherSupport)
                        {
                            string urlLauncherComponentId = "d/urllauncher";
                            if (true == appList.CheckComponent(urlLauncherComponentId))
                            {
                                FSLogger.Info(urlLauncherComponentId + " already there in AppListManager");
                            }
                            else
                            {
                                FSLogger.Info(urlLauncherComponentId + " NOT present in AppListManager");
                                appList.InsertComponent(null, urlLauncherComponentId, false, null);
                            }
                        }
                    }
                    catch (Exception excp)
                    {
                        FSLogger.Exception(excp);
                    }

                }

            }
        }

        /// <summary>
        /// Acts only when the previous state was RESUME; every other transition returns right after
        /// logging.
        /// </summary>
        public void OnPowerChange(State curState, State prevState)
        {
            FSLogger.Info($"PowerManager.State.CurrentState: {curState} PowerManager.State.PreviousState: {prevState}");
            if(false == prevState.Equals(State.RESUME))
            {
                return;
            }

            // With auto-initialize off, a check-in status of 0 clears user history on resume.
            if (false == isAutoInitializeEnabled)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CHECK_IN_STATUS, out int checkInStatus);
                FSLogger.Info($"Check-in status: {checkInStatus}");
                if (0 == checkInStatus)
                {
                    DeleteUserHistory();
                }
            }
            else if (0 < restorelist.Count && false == IsCloneRestore())
            {
                FSLogger.Info($"AutoInitialize after OnPowerResuming started");
                iTileCounter = 0;
                // The timer is restarted only when the pass stopped early on a failed web app; a
                // finished pass needs no retry.
                if (AppRestoreChecker())
                {
                    timer.Stop(true);
                    timer.Start();
                }
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info("Vconf changed..");

            switch (key)
            {
                // A check-in status of 0 clears history; other values do nothing.
                case FSConfigAdapter.IntKey.CHECK_IN_STATUS:
                    if (0 == changedValue)
                    {
                        DeleteUserHistory();
                    }
                    break;
                case FSConfigAdapter.IntKey.SYSTEM_SERVICE_READY:
                    // When system services report ready, a "FACTORY" KPI value is cleared and sent
                    // as a one-element array, so it is reported once.
                    if (1 == changedValue)
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.B2B_KPI, out String sourceData);
                        if (!string.IsNullOrWhiteSpace(sourceData) && sourceData.Equals("FACTORY"))
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.B2B_KPI, string.Empty);
                            Singleton<HotelKPIManager>.GetInstance().SendCloneKPIEvent(new string[] { sourceData });
                        }
                    }
                    break;
                default:
                    // Only the two keys registered in Initialize are expected here; any other key
                    // raises an exception.
                    throw new Exception($"Unknown key:{key}");
            }

        }

        /// <summary>
        /// Replaces the list contents only when the file exists; when it is missing, the list is
        /// left as it was.
        /// </summary>
        private static void LoadAppLayerCache(string strFileName, ref List<string> list)
        {
            FSLogger.Info("strFileName: " + strFileName);

            if (false == FSFile.Exists(strFileName))
            {
                FSLogger.Error("No clone backup file");
                return;
            }
            list.Clear();
            using (FSStreamReader sr = new FSStreamReader(@strFileName))
            {
                while(false == sr.EndOfStream())
                {
                    string line = sr.ReadLine();
                    list.Add(line);
                    FSLogger.Info("LoadApps: " + line);
                }
            }
        }

        /// <summary>
        /// Copies the backup cache files only when auto-initialize is enabled and no clone restore
        /// is marked in the KPI key.
        /// </summary>
        private static void RestoreAppLayerCacheFile()
        {
            isAutoInitializeEnabled = CheckAutoIntializeEnabled();
            if (false == isAutoInitializeEnabled)
            {
                return;
            }
            if (true == IsCloneRestore())
            {
                return;
            }
            AutoInitialize();
        }

        /// <summary>
        /// Prefix test without the underscore, so both "B2BTVRestore" and "B2BTVRestore_..." count
        /// as a clone restore.
        /// </summary>
        private static bool IsCloneRestore()
        {
            bool isCloneRestore = false;
            String sourceData;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.B2B_KPI, out sourceData);

            if (!string.IsNullOrWhiteSpace(sourceData) && sourceData.StartsWith("B2BTVRestore"))
            {
                isCloneRestore = true;
            }
            FSLogger.Info($"IsCloneRestore {isCloneRestore}");
            return isCloneRestore;
        }

        /// <summary>
        /// Both the clone-operation flag and the backup file must be present; either one missing
        /// disables auto-initialize.
        /// </summary>
        private static bool CheckAutoIntializeEnabled()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CLONE_OPERATION_ENABLED, out bool setupFlag);
            if (false == setupFlag)
            {
                FSLogger.Info("AutoInitialize Disabled");
                return false;
            }
            if (false == FSFile.Exists(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE))
            {
                FSLogger.Info("No Clone Backup file");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The AUTO_INITIALIZE_DONE flag makes the copy happen once; it is set only after both
        /// files copy successfully, so a failed copy is retried on the next start.
        /// </summary>
        private static void AutoInitialize()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.AUTO_INITIALIZE_DONE, out bool isAutoInitializeDone);

            if (true == isAutoInitializeDone)
            {
                FSLogger.Info("AutoInitialize already done.");
                return;
            }

            bool bSuccess = Util.CopyFile(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE + ".1", DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".1");
            // The &= still runs the second copy when the first fails, but either failure leaves
            // the done flag unset.
            bSuccess &= Util.CopyFile(Constants.CLONE_DIRECTORY + Constants.APP_LAYER_CACHE + ".2", DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".2");
            if (false == bSuccess)
            {

                FSLogger.Error("AutoInitialize failed.");
                return;
            }

            FSConfigAdapter.GetInstance().SetConfigBool(FSConfigAdapter.BoolKey.AUTO_INITIALIZE_DONE, true);
            FSLogger.Info("AutoInitialize completed...");
        }

        /// <summary>
        /// After resetting context-aware data, writes three separate JSON requests to the same key
        /// in turn, in this order: search, apps, internet, e.g. {"reset_cache":"apps"}.
        /// </summary>
        public static void DeleteUserHistory()
        {
            FSLogger.Info("Deleting user history");
            ContextAwareManager.ResetData();

            Dictionary<string, string> context = new Dictionary<string, string>
            {
                { "reset_cache", "search" }
            };
            Vdb vdb = Singleton<Vdb>.GetInstance();
            vdb.Set(Vdb.StringKey.STRING_CONTEXT_AWARE, JsonConvert.SerializeObject(context));

            context = new Dictionary<string, string>
            {
                { "reset_cache", "apps" }
            };
            vdb.Set(Vdb.StringKey.STRING_CONTEXT_AWARE, JsonConvert.SerializeObject(context));

            context = new Dictionary<string, string>
            {
                { "reset_cache", "internet" }
            };
            vdb.Set(Vdb.StringKey.STRING_CONTEXT_AWARE, JsonConvert.SerializeObject(context));
        }

        /// <summary>
        /// Non-webapp entries always advance iTileCounter whether or not they were added; web apps
        /// advance it only when found installed and added to home, otherwise the pass returns true
        /// and keeps its position.
        /// </summary>
        private bool AppRestoreChecker()
        {
            FSLogger.Info($"AppRestoreChecker called {iTileCounter} {restorelist.Count}");
            for (int i = iTileCounter; i < restorelist.Count; ++i)
            {
                string strComponentId = restorelist[i];
                string strStoredId = string.Empty;

                FSLogger.Info($"ComponentId:{strComponentId}, iTileCounter:{iTileCounter} i:{i}");
                // The class ID part decides the path: only "d/webapp" entries go through the
                // store-ID and installed-app checks.
                Component.SeperateComponentID(strComponentId, out string strClassID, out string strProductId);
                if ("d/webapp" != strClassID)
                {
                    ComponentAddToHome(strComponentId);
                    iTileCounter++;
                }
                else if (Singleton<WebAppCommon>.GetInstance().GetPackageName2(strProductId, ref strStoredId))
                {
                    FSLogger.Info("ComponentId:" + strComponentId + ", strClassID:" + strClassID +
                        " strStoredId:" + strProductId + " strPackageName:" + strStoredId);
                    bool isSuccess = false;
                    try
                    {
                        // GetInstalledApplicationByStoreId gives a disposable app info; a null
                        // result counts as a failure just like a false return from
                        // WebAppAddToHome.
                        using (var appinfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(strProductId))
                        {
                            if (null != appinfo && WebAppAddToHome(strComponentId, strProductId))
                            {
                                FSLogger.Info("ApplicationId:" + appinfo.ApplicationId + ", IconPath:" + appinfo.IconPath);
                                iTileCounter++;
                                isSuccess = true;
                            }
                            else
                            {
                                FSLogger.Info($"GetInstalledApplicationByStoreId or WebAppAddToHome has failed.");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error("strStoredId:" + strProductId + ", ERROR:" + ex.Message);
                    }
                    if (false == isSuccess)
                    {
                        FSLogger.Info("ComponentId:" + strComponentId + " install failed");
                        // Once any web app install failed in installation procedure stop process and re-call it after 1.5seconds.
                        return true;
                    }
                }
                else
                {
                    FSLogger.Info("GetPackageName2 failed for " + strProductId);
                    // Once any web app install failed in installation procedure stop process and re-call it after 1.5seconds.
                    return true;
                }
            }
            // Clear all User's Data if App-Layer Restore process is completed.
            DeleteUserHistory();
            FSLogger.Info("AppRestoreChecker completed.");

            FSLogger.Info($"Clone mode: {HotelCloneManager.bCloneMode}");
            // Clearing the KPI key here makes IsCloneRestore return false afterwards, unless clone
            // mode is active.
            if (false == HotelCloneManager.bCloneMode)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.B2B_KPI, string.Empty);
            }
            return false;
        }

        /// <summary>
        /// Writes five preview entries under the given key from the store ID's web app details;
        /// returns false with nothing written when those details cannot be fetched.
        /// </summary>
        private bool SetPreview(string key, string strStoredId)
        {
            bool rc = false;
            string title;
            string strNormalIcon, strDisableIcon, strExtra;
            if (FSWebApp.AddToHome(strStoredId, out title, out strNormalIcon, out strDisableIcon, out strExtra))
            {
                PreviewManager preview = new PreviewManager();
                preview.Set(key, "focused_icon", strNormalIcon, true);
                preview.Set(key, "unfocused_icon", strDisableIcon, true);
                preview.Set(key, "stored_id", strStoredId, true);
                preview.Set(key, "title", title, true);
                preview.Set(key, "type", "WebAppLauncher", false);
                rc = true;
            }
            else
            {
                FSLogger.Info("Unanble to get " + strStoredId + " webapp's WAS related details");
            }
            return rc;
        }

        /// <summary>
        /// Returns true when the component is already present or was added; an exception from
        /// AddComponent yields false.
        /// </summary>
        private bool AddToLauncher(string strComponentId)
        {
            bool rc = false;
            AppListManager appListManager = new AppListManager(null);
            if (false == appListManager.CheckComponent(strComponentId))
            {
                try
                {
                    rc = appListManager.AddComponent(strComponentId, false, null);
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
            else
            {
                FSLogger.Info("Already have " + strComponentId);
                rc = true;
            }
            return rc;
        }

        /// <summary>
        /// Returns nothing, so AppRestoreChecker cannot tell whether this tile was added.
        /// </summary>
        private void ComponentAddToHome(string strComponentId)
        {
            FSLogger.Info(strComponentId ?? "");
            string strPackageName = string.Empty;
            string strProductId;

            // The browser ID is used as product ID and package name without splitting it into
            // class and product parts.
            if ("org.tizen.browser" == strComponentId)
            {
                strProductId = strPackageName = strComponentId;
            }
            else
            {
                Component.SeperateComponentID(strComponentId, out string strClassID, out strProductId);
            }

            // The package name becomes the preview key; the return values of this lookup and of
            // SetPreview are not checked.
            Singleton<WebAppCommon>.GetInstance().GetPackageName2(strProductId, ref strPackageName);
            SetPreview(strPackageName, strProductId);
            AddToLauncher(strComponentId);
        }

        /// <summary>
        /// Uses the store ID as the preview key; the launcher entry is added only after the preview
        /// succeeds, and any exception yields false.
        /// </summary>
        private bool WebAppAddToHome(string strComponentId, string strStoredId)
        {
            FSLogger.Info(strComponentId ?? "");
            bool installed = false;

            try
            {
                if (true == SetPreview(strStoredId, strStoredId))
                {
                    installed = AddToLauncher(strComponentId);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            FSLogger.Info($"WebAppAddToHome returning {installed}");
            return installed;
        }
    }
}
