/*
 * Builds and caches the lists of installed apps that can join the multi-view screen and notifies
 * listeners when those lists change. The Update method queries installed apps by two multiview
 * metadata keys, drops blacklisted packages, and maps each remaining package to a store id. It
 * then sorts apps into graphic-only ids, regular ids and package ids, and adds configured Android
 * app ids to the regular list. Results are swapped into shared lists under per-list locks, and the
 * change event fires on the event thread, where a list with no apps starts a timer that reruns
 * Update up to ten times. In debug or performance mode, a separate whitelist scan adds ids that
 * the getters append to the supported list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Android.Utils;

using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /// <summary>
    /// Singleton that also acts as its own timer handler: the retry timer calls OnTimer on this
    /// instance, which schedules another Update.
    /// </summary>
    public class SupportedAppManager : Singleton<SupportedAppManager>, ITimer
    {
        private const string MULTIVIEW_MIN_RESOURCE_FILE_PATH = "/home/owner/share/multiviewminresource";

        /// <summary>
        /// Delay in milliseconds passed to the retry timer between two Update attempts.
        /// </summary>
        private const int RETRY_TIMEOUT = 10000; // 10s
        /// <summary>
        /// Upper bound on consecutive retries; see StartTimer for how the counter reaches it.
        /// </summary>
        private const int RETRY_COUNT = 10;

        public delegate void SupportedAppListChangedEvent();

        /// <summary>
        /// Store ids of regular multiview apps plus the Android ids, replaced as a whole by each
        /// successful Update and read by GetSupportedAppList.
        /// </summary>
        private List<string> supportedAppList = new List<string>();
        private List<string> supportedAppPackageIdList = new List<string>();
        /// <summary>
        /// Store ids of apps whose minimum-resource metadata marks them graphic only; these never
        /// enter supportedAppList or the package id list.
        /// </summary>
        private List<string> supportedGraphicAppList = new List<string>();
        /// <summary>
        /// Filled only by UpdateWhiteList and never cleared, so ids collected once remain for the
        /// life of the singleton.
        /// </summary>
        private List<string> whiteListAppList = new List<string>();
        /// <summary>
        /// Grows across Updates and is never cleared; its content is appended to supportedAppList
        /// each time Update succeeds.
        /// </summary>
        private List<string> supportedAndroidAppList = new List<string>();

        /// <summary>
        /// Initialised with an empty delegate so it can be invoked without a null check even when
        /// nobody has subscribed.
        /// </summary>
        public event SupportedAppListChangedEvent SupportedAppListChangedEventHandler = delegate { };

        /// <summary>
        /// Maps a store id to the absolute preview icon path of a graphic-only app; an entry, once
        /// added, is never replaced.
        /// </summary>
        private Dictionary<string, string> previewIconPathList = new Dictionary<string, string>();

        private CSTimer timer = null;
        private List<string> blackList = new List<string>();
        /// <summary>
        /// Retry counter shared by StartTimer and StopTimer; zero means no retry cycle is running.
        /// </summary>
        private int retry = 0;
        private SupportedAppManager()
        {
            // The blacklist is filled synchronously before the background task starts, so every
            // filter in Update and UpdateWhiteList already sees it.
            UpdateBlackList();
            // The first Update and the whitelist scan run one after the other on a worker, so the
            // whitelist event follows the first supported-list event.
            FSParallelThread.Task((o) =>
            {
                Update();
                UpdateWhiteList();
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Lets other components request a fresh scan without blocking the caller.
        /// </summary>
        internal void UpdateInThread()
        {
            FSParallelThread.Task((o) =>
            {
                Update();
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Runs on a worker thread and blocks on the app manager queries; if neither metadata query
        /// succeeds, the cached lists and the event are left untouched.
        /// </summary>
        private void Update()
        {
            FSLogger.Error("[MVP] Update");
            List<string> appidlist = new List<string>();
            List<string> packageIdList = new List<string>();
            List<string> graphicAppidlist = new List<string>();
            bool result = false;
            List<string> metaList = new List<string>();
            // Both the old and the new multiview metadata keys are queried with the same true
            // value, and their results are merged.
            metaList.Add(Globals.META_MULTIVIEW_SUPPORT);
            metaList.Add(Globals.META_MULTIVIEW_SUPPORT_NEW);

            // The Android list is refreshed only when the configuration names at least one Android
            // app.
            if (CheckIfNeedToUpdateMultiviewSupportAndroidAppList() == true)
            {
                UpdateMultiviewSupportAndroidAppList();
            }
            foreach (var meta in metaList)
            {
                List<string> appidlistForMeta = new List<string>();
                List<string> packageIdListForMeta = new List<string>();
                List<string> graphicAppidlistForMeta = new List<string>();
                // Each key gets fresh lists, so the de-duplication inside the query works per key;
                // the results are then concatenated.
                if (GetExecutableAppListIncludingMeta(meta, Globals.META_MULTIVIEW_SUPPORT_TRUE, ref appidlistForMeta, ref packageIdListForMeta, ref graphicAppidlistForMeta) == true)
                {
                    appidlist.AddRange(appidlistForMeta);
                    packageIdList.AddRange(packageIdListForMeta);
                    graphicAppidlist.AddRange(graphicAppidlistForMeta);
                    result = true;
                }
            }
            // result is true when at least one of the two queries did not throw, even if it found
            // no apps.
            if (result == true)
            {
                lock (supportedGraphicAppList)
                {
                    supportedGraphicAppList.Clear();
                    foreach (var appid in graphicAppidlist)
                    {
                        supportedGraphicAppList.Add(appid);
                        FSLogger.Error("[MVP] Supported Graphic App: [" + appid + "]");
                    }
                }
                lock (supportedAppList)
                {
                    supportedAppList.Clear();
                    foreach (var appid in appidlist)
                    {
                        supportedAppList.Add(appid);
                        FSLogger.Error("[MVP] Supported App: [" + appid + "]");
                    }
                    // The Android ids are appended after the metadata-derived ids, inside the same
                    // lock, so readers never see the list without them.
                    supportedAppList.AddRange(supportedAndroidAppList);
                }
                lock (supportedAppPackageIdList)
                {
                    supportedAppPackageIdList.Clear();
                    foreach (var packageId in packageIdList)
                    {
                        supportedAppPackageIdList.Add(packageId);
                        FSLogger.Error("[MVP] Supported App PackageId: [" + packageId + "]");
                    }
                }
                FSLogger.Error("[MVP] Send SupportedAppListChangedEvent");
                // The decision to notify is made on the event thread, where the app count is read
                // under the list lock.
                FSEventManager.Send<FSEventManager.Object>((p) =>
                {
                    bool sendEvent = true;
                    int appCount = 0;
                    lock (supportedAppList)
                    {
                        appCount = supportedAppList.Count;
                    }
                    // An empty list starts a retry, and so does any Update that arrives while a
                    // retry cycle is running (retry non-zero), even one that found apps. Only a
                    // non-empty result outside a cycle stops the timer.
                    if (appCount == 0 || retry != 0)
                    {
                        // While StartTimer schedules another attempt, the event is held back; it
                        // is sent once StartTimer reports the retry limit was reached.
                        sendEvent = !StartTimer();
                    }
                    else
                    {
                        StopTimer();
                    }
                    if (sendEvent == true)
                    {
                        FSLogger.Error("[MVP] Send SupportedAppListChangedEvent");
                        SupportedAppListChangedEventHandler();
                    }
                }, new FSEventManager.Object(this));
            }
        }

        /// <summary>
        /// Returns true when another attempt was scheduled. For example, starting from retry 0,
        /// calls 1 to 10 raise it to 1..10 and restart the timer; the 11th call sees 10 &lt; 10
        /// fail, leaves retry at 11, then StopTimer resets it to 0 and false is returned.
        /// </summary>
        private bool StartTimer()
        {
            // Post-increment compares the old value, so exactly RETRY_COUNT timer starts happen
            // per cycle.
            if (retry++ < RETRY_COUNT)
            {
                FSLogger.Error(string.Format("[MVP] Retry : {0}", retry));
                // The timer is created lazily with the retry delay and this instance as handler; a
                // running one is stopped before restarting so the delay starts over.
                if (timer == null)
                {
                    timer = BPIFactory.GetInstance().GetLibrary().GetTimer(RETRY_TIMEOUT);
                    timer.SetHandler(this);
                }
                else
                {
                    timer.Stop(true);
                }
                timer.Start();
                return true;
            }
            else
            {
                StopTimer();
                return false;
            }
        }

        /// <summary>
        /// Ends a retry cycle: resets the counter and stops, deletes and drops the timer, so the
        /// next StartTimer builds a new one.
        /// </summary>
        private void StopTimer()
        {
            FSLogger.Error("[MVP] ");
            retry = 0;
            if (timer != null)
            {
                timer.Stop(true);
                timer.Delete();
                timer = null;
            }
        }

        /// <summary>
        /// Timer callback; the rescan runs on a worker so the timer thread does not block on the
        /// app manager queries.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Error("[MVP] ");
            FSParallelThread.Task((o) =>
            {
                Update();
                return null;
            }, null, false, 5000);
            return true;
        }

        /// <summary>
        /// Returns a new list, so callers can change it freely; the supported ids come first and
        /// the whitelist ids follow. An id present in both lists appears twice.
        /// </summary>
        internal void GetSupportedAppList(out List<string> appList)
        {
            FSLogger.Error("[MVP] GetSupportedAppList");
            lock (supportedAppList)
            {
                foreach (var app in supportedAppList)
                {
                    FSLogger.Error("[MVP] ------" + app);
                }
                // ConvertAll with an identity function copies the list while the lock is held, so
                // later Updates do not alter the caller's list.
                appList = supportedAppList.ConvertAll(s => s);
            }
            lock (whiteListAppList)
            {
                foreach (var app in whiteListAppList)
                {
                    FSLogger.Error("[MVP] WL ------" + app);
                }
                // The whitelist is read under its own lock after the first lock is released, so
                // the two parts are not captured atomically.
                appList.AddRange(whiteListAppList.ConvertAll(s => s));
            }
        }

        /// <summary>
        /// Package ids here come only from regular metadata apps; graphic-only and Android ids have
        /// no entry.
        /// </summary>
        internal void GetSupportedAppPackageIdList(out List<string> appList)
        {
            FSLogger.Error("[MVP] GetSupportedAppPackageIdList");
            lock (supportedAppPackageIdList)
            {
                foreach (var packageId in supportedAppPackageIdList)
                {
                    FSLogger.Error("[MVP] ------" + packageId);
                }
                appList = supportedAppPackageIdList.ConvertAll(s => s);
            }
        }

        /// <summary>
        /// Returns a copy of the graphic-only store ids from the last successful Update.
        /// </summary>
        internal void GetSupportedGraphicAppList(out List<string> appList)
        {
            FSLogger.Error("[MVP] GetSupportedGraphicAppList");
            lock (supportedGraphicAppList)
            {
                foreach (var app in supportedGraphicAppList)
                {
                    FSLogger.Error("[MVP] ------" + app);
                }
                appList = supportedGraphicAppList.ConvertAll(s => s);
            }
        }

        /// <summary>
        /// Returns string.Empty when the store id has no recorded preview path. A null id makes the
        /// dictionary throw ArgumentNullException.
        /// </summary>
        internal string GetPreviewIconPath(string storeID)
        {
            FSLogger.Error("[MVP] GetPreviewIconPath");
            string path = string.Empty;
            lock (previewIconPathList)
            {
                if (previewIconPathList.ContainsKey(storeID) == true)
                {
                    path = previewIconPathList[storeID];
                }
            }
            return path;
        }

        /// <summary>
        /// Returns false only when the query throws; otherwise it returns true and adds ids to the
        /// passed lists without adding duplicates. An app is kept only if it is not blacklisted,
        /// has an icon path and resolves to a store id, or is the single special-cased package
        /// checked below.
        /// </summary>
        private bool GetExecutableAppListIncludingMeta(string meta, string value, ref List<string> appidlist, ref List<string> packageIdList, ref List<string> graphicAppidlist)
        {
            using (CheckTime c = new CheckTime())
            {
                ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                // The metadata filter matches apps whose given key has exactly the given value.
                filter.Filter.Add(meta, value);
                Task<IEnumerable<ApplicationInfo>> appInfoTask = ApplicationManager.GetInstalledApplicationsAsync(filter);
                try
                {
                    // Blocks the calling worker until the async query finishes; a failed query
                    // surfaces here as an exception, which is logged.
                    appInfoTask.Wait();
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] " + e.Message);
                    return false;
                }

                if (appInfoTask.IsCompleted)
                {
                    foreach (var item in appInfoTask.Result)
                    {
                        // The blacklist holds package ids, so it is compared with PackageId and
                        // not with the application id.
                        if (blackList.Any(pkgid => pkgid == item.PackageId))
                        {
                            FSLogger.Debug("[MVP] Filter out : [" + item.PackageId + "]");
                        }
                        else
                        {
                            FSLogger.Debug("[MVP] " + string.Format("AppId:[{0}], PkgId:[{1}], AppType:[{2}], IsNoDisplay:[{3}], IconPath:[{4}]",
                                                                     item.ApplicationId, item.PackageId, item.ApplicationType, item.IsNoDisplay, item.IconPath));
                            // Apps without an icon path are skipped entirely.
                            if (!string.IsNullOrEmpty(item.IconPath))
                            {
                                string storeID = string.Empty;
                                // Only apps that resolve to a store id are classified; the store
                                // id, not the app id, is what ends up in the lists.
                                if (WebAppCommon.GetInstance().GetStoredId(item.PackageId, ref storeID))
                                {
                                    // The graphic-only branch requires the minimum-resource key to
                                    // equal the graphic-only value; apps with a missing key or any
                                    // other value take the regular branch.
                                    if (item.Metadata != null && item.Metadata.ContainsKey(Globals.META_MULTIVIEW_MIN_RESOURCE) && item.Metadata[Globals.META_MULTIVIEW_MIN_RESOURCE] == Globals.META_MULTIVIEW_GRAPHIC_ONLY)
                                    {
                                        UpdatePreviewIconPath(item, storeID);
                                        FSLogger.Info("[MVP] Add graphic only app: " + item.PackageId + "|" + storeID);

                                        // Graphic-only apps also get their preview icon path
                                        // recorded, but they are not added to the package id list.
                                        if (!graphicAppidlist.Contains(storeID))
                                            graphicAppidlist.Add(storeID);
                                    }
                                    else
                                    {
                                        FSLogger.Info("[MVP] Add : " + item.PackageId + "|" + storeID);

                                        // The duplicate check comes first so that AddToHome is
                                        // called at most once per store id in each query.
                                        if (!appidlist.Contains(storeID))
                                        {
                                            string label, iconPath, showContextTray, info;

                                            // Only the success flag of AddToHome matters here; its
                                            // out values are discarded, and a failure leaves the
                                            // id out while the package id below is still added.
                                            if (FSWebApp.AddToHome(storeID, out label, out iconPath, out showContextTray, out info))
                                                appidlist.Add(storeID);
                                            else
                                                FSLogger.Error("Fail to get appinfo. Skip to add FSWebApp info. storeID:[" + storeID + "]");
                                        }

                                        // The package id is recorded even when AddToHome failed
                                        // for its store id.
                                        if (!packageIdList.Contains(item.PackageId))
                                            packageIdList.Add(item.PackageId);
                                    }
                                }
                                else if(Common.IsMS365Support && Common.IsKnoxBrowserSupportActivate)
                                {
                                    // When no store id is found, this one package is still listed,
                                    // under its package id, when both feature flags are on.
                                    if(item.PackageId == "com.quavilor.tv.knox-browser")
                                    {
                                        FSLogger.Info("[MVP] Add for knox browser");
                                        if (!appidlist.Contains(item.PackageId))
                                            appidlist.Add(item.PackageId);

                                        if (!packageIdList.Contains(item.PackageId))
                                            packageIdList.Add(item.PackageId);
                                    }
                                }
                            }

                        }

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Records the preview path only once per store id. Missing metadata or an existing entry
        /// ends the method early, and package lookup errors are logged and swallowed.
        /// </summary>
        private void UpdatePreviewIconPath(ApplicationInfo item, string storeID)
        {
            if (item.Metadata == null || !item.Metadata.ContainsKey(Globals.META_MULTIVIEW_PREVIEW_ICON_PATH))
            {
                FSLogger.Error("[MVP] " + storeID + " doesn't have [" + Globals.META_MULTIVIEW_PREVIEW_ICON_PATH + "]");
                return;
            }
            lock (previewIconPathList)
            {
                // The check and the Add below take the lock separately; if another thread adds the
                // same key in between, Add throws ArgumentException, which the catch below logs.
                if (previewIconPathList.ContainsKey(storeID) == true)
                {
                    FSLogger.Error("[MVP] " + storeID + " already has " + previewIconPathList[storeID]);
                    return;
                }
            }
            try
            {

                var package = PackageManager.GetPackage(item.PackageId);
                if (package != null)
                {
                    // The metadata value is appended as is after the shared directory, for example
                    // root "R" and value "/img/a.png" give "R/shared/img/a.png", so the value
                    // needs its own leading slash.
                    var iconPath = package.RootPath + "/shared" + item.Metadata[Globals.META_MULTIVIEW_PREVIEW_ICON_PATH];
                    lock (previewIconPathList)
                    {
                        previewIconPathList.Add(storeID, iconPath);
                    }

                    FSLogger.Error("[MVP] PreviewIconPath : [" + storeID + " | " + iconPath + "]");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Exception: [" + storeID + "] " + e.Message);
            }
        }

        /// <summary>
        /// Fills the package ids that every scan filters out; it is called once, from the
        /// constructor.
        /// </summary>
        private void UpdateBlackList()
        {
            blackList.Add("org.tizen.ScreenMirroring-app-tv");
            blackList.Add("com.quavilor.tv.iot-dashboard");
            blackList.Add("org.tizen.btappui");
            blackList.Add("com.quavilor.tv.cobalt");
            blackList.Add("com.quavilor.tv.airplay-app-2");
            blackList.Add("org.tizen.tv-viewer");
            blackList.Add("XPkceUl3N4");
            blackList.Add("p2p-asm-UI");

            // This package is blacklisted only while its feature flag is off; when the flag is on,
            // the special case in the metadata query can list it.
            if(!Common.IsKnoxBrowserSupportActivate)
                blackList.Add("com.quavilor.tv.knox-browser");
        }

        /// <summary>
        /// Scans every installed app and keeps the store ids whose package id or store id appears
        /// in the loaded whitelist.
        /// </summary>
        private void UpdateWhiteList()
        {
            // In release builds the whitelist stays empty, so GetSupportedAppList returns only the
            // supported ids.
            if (FSSystemProperty.IsDebugMode == false && FSSystemProperty.IsPerfMode == false)
            {
                FSLogger.Error("Release Mode doesn't support WhiteList");
                return;
            }
            // A zero result from Preload ends the scan before any app query.
            if (WhiteListLoader.Preload() == 0)
            {
                FSLogger.Error("No WhiteList");
                return;
            }
            using (CheckTime c = new CheckTime())
            {
                // No metadata filter is used here, so the whitelist can admit apps that declare no
                // multiview support.
                Task<IEnumerable<ApplicationInfo>> appInfoTask = ApplicationManager.GetInstalledApplicationsAsync();
                try
                {
                    appInfoTask.Wait();
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] " + e.Message);
                    return;
                }

                if (appInfoTask.IsCompleted)
                {
                    foreach (var item in appInfoTask.Result)
                    {
                        if (blackList.Any(pkgid => pkgid == item.PackageId))
                        {
                            FSLogger.Debug("[MVP] Filter out : [" + item.PackageId + "]");
                        }
                        else
                        {
                            FSLogger.Debug("[MVP] " + string.Format("AppId:[{0}], PkgId:[{1}], AppType:[{2}], IsNoDisplay:[{3}], IconPath:[{4}]",
                                                    item.ApplicationId, item.PackageId, item.ApplicationType, item.IsNoDisplay, item.IconPath));
                            if (!string.IsNullOrEmpty(item.IconPath))
                            {
                                string storeID = string.Empty;
                                // As in the metadata query, an app needs an icon path and a store
                                // id before the whitelist is consulted.
                                if(WebAppCommon.GetInstance().GetStoredId(item.PackageId, ref storeID))
                                {
                                    // The whitelist may name an app either by package id or by
                                    // store id.
                                    if (WhiteListLoader.ExistInWhiteList(item.PackageId) == true ||
                                        WhiteListLoader.ExistInWhiteList(storeID) == true)
                                    {
                                        FSLogger.Info("[MVP] Add : " + item.PackageId + "|" + storeID);
                                        lock (whiteListAppList)
                                        {
                                            if (!whiteListAppList.Contains(storeID))
                                                whiteListAppList.Add(storeID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Unlike Update, this notification has no retry: it fires only if the
                    // whitelist holds at least one id.
                    FSEventManager.Send<FSEventManager.Object>((p) =>
                    {
                        bool sendEvent = false;
                        lock (whiteListAppList)
                        {
                            sendEvent = (whiteListAppList.Count > 0);
                        }
                        if (sendEvent == true)
                        {
                            FSLogger.Error("[MVP] WL- Send SupportedAppListChangedEvent");
                            SupportedAppListChangedEventHandler();
                        }
                    }, new FSEventManager.Object(this));
                }
            }
        }

        /// <summary>
        /// Reads the configured Android ids anew on every call; nothing is cached here.
        /// </summary>
        private List<string> GetAndroidMultiviewSupportAppList()
        {
            return ConfigManager.GetAndroidMultiviewSupportApps();
        }

        /// <summary>
        /// Returns false when the configuration lists no Android apps, which skips the Android
        /// scan.
        /// </summary>
        private bool CheckIfNeedToUpdateMultiviewSupportAndroidAppList()
        {
            if (GetAndroidMultiviewSupportAppList().Count == 0)
            {
                FSLogger.Error("[MVP] No support android app");
                return false;
            }
            return true;

        }

        /// <summary>
        /// Scans all installed apps and adds to supportedAndroidAppList the store ids of apps that
        /// the configuration names, by package id or by store id.
        /// </summary>
        private void UpdateMultiviewSupportAndroidAppList()
        {

            FSLogger.Info("[MVP] Get AppList BEGIN");
            // Blocks on an unfiltered query; an exception here returns early and leaves the
            // Android list as it was.
            Task<IEnumerable<ApplicationInfo>> appInfoTask = ApplicationManager.GetInstalledApplicationsAsync();
            try
            {
                appInfoTask.Wait();
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] " + e.Message);
                return;
            }
            FSLogger.Info("[MVP] Get AppList END");

            if (appInfoTask.IsCompleted)
            {
                foreach (var item in appInfoTask.Result)
                {

                    // Blacklisted packages are dropped before the icon and store id checks.
                    if (blackList.Any(pkgid => pkgid == item.PackageId))
                    {
                        FSLogger.Error("[MVP] Filter out : [" + item.PackageId + "]");

                    }
                    else if (!string.IsNullOrEmpty(item.IconPath))
                    {
                        string storeID = string.Empty;
                        if (WebAppCommon.GetInstance().GetStoredId(item.PackageId, ref storeID))
                        {
                            // The configuration is read up to twice for each app, once per id
                            // form.
                            if (GetAndroidMultiviewSupportAppList().Contains(item.PackageId) == true ||
                                GetAndroidMultiviewSupportAppList().Contains(storeID) == true)
                            {
                                FSLogger.Error("[MVP] Add : " + item.PackageId + "|" + storeID);
                                lock (supportedAndroidAppList)
                                {
                                    // Duplicate checks keep repeated Updates from adding the same
                                    // store id again.
                                    if (!supportedAndroidAppList.Contains(storeID))
                                        supportedAndroidAppList.Add(storeID);
                                }
                            }
                        }
                    }
                }

            }
        }
    }
}
