/*
 * Builds the list of app tile IDs for a multiview contents layer. The constructor reads the
 * instance ID, turns on graphic-only mode when it is "graphic", and fills a fixed blacklist.
 * GetItems calls MakeAppList, which does five steps in order: collect executable apps by multiview
 * metadata, drop blacklisted IDs, append Android multiview apps, map package IDs to store IDs and
 * add whitelist-file entries, then keep only installed apps. Each surviving ID becomes an app tile
 * component ID. Whitelist additions are also recorded in the shared CompMVWhiteContentsList
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.DownloadableApplications;
using Tizen.Tv.App.CoBA.Components.Controls;

namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    public class CompMVContentsLayerList : ComponentCache
    {
        /// <summary>
        /// Set from the component in the constructor; the value "graphic" switches the whole
        /// pipeline to graphic-only mode.
        /// </summary>
        private string instanceId = null;
        /// <summary>
        /// Exact, case-sensitive package IDs left out of the multiview list; filled once by
        /// MakeAppBlackList during construction.
        /// </summary>
        private List<string> blackList = null;
        /// <summary>
        /// Optional text file with one app ID or store ID per line, read by
        /// AddWhiteListToSupportAppList when it exists.
        /// </summary>
        private readonly string WHITELISTFILE = "/home/owner/share/mvwhitelist";

        /// <summary>
        /// When true, only apps whose multiview_min_resource metadata is "graphic" are listed and
        /// Android apps are skipped; when false, those apps are excluded instead.
        /// </summary>
        private bool isGraphicOnly = false;

        public CompMVContentsLayerList(Component component) : base(component)
        {
            instanceId = component.InstanceID;
            isGraphicOnly = instanceId.Equals("graphic");

            MakeAppBlackList();
        }

        /// <summary>
        /// Rebuilds the blacklist from scratch, so calling it again does not leave duplicate
        /// entries.
        /// </summary>
        private void MakeAppBlackList()
        {
            FSLogger.Info("MakeAppBlackList");

            blackList = new List<string>();
            blackList.Add("org.tizen.ScreenMirroring-app-tv");
            blackList.Add("com.quavilor.tv.iot-dashboard");
            blackList.Add("org.tizen.btappui");
            blackList.Add("com.quavilor.tv.cobalt");
            blackList.Add("com.quavilor.tv.airplay-app");
            blackList.Add("org.tizen.tv-viewer");
            blackList.Add("XPkceUl3N4");
            blackList.Add("p2p-asm-UI");
            blackList.Add("com.quavilor.tv.UsbCameraApp");
            // The Knox browser stays listed only when both flags are true; if either flag is false
            // it is blacklisted.
            if (!Globals.IsMS365Support || !Globals.IsKnoxBrowserSupportActivate)
            {
                blackList.Add("com.quavilor.tv.knox-browser");
            }
        }

        /// <summary>
        /// Always returns true, so callers tell failure from an empty list only by the empty array.
        /// Each app ID is wrapped with the tile class ID, for example "x" becomes
        /// Component.ComponentID(CompMVContentsAppTile.CLASS_ID, "x").
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.Info("CompMVContentsLayerList GetItems : " + instanceId);
            List<string> appIdList = MakeAppList();

            var list = new List<string>();

            // Null means MakeAppList caught an exception before its last step, so a partial result
            // is never shown.
            if (appIdList == null)
            {
                FSLogger.Error("List is null");
                items = new string[0];
                return true;
            }
            else if (appIdList.Count == 0)
            {
                items = new string[0];
                return true;
            }

            foreach (var appId in appIdList)
            {
                FSLogger.Info("item : " + appId);
                var itemID = Component.ComponentID(CompMVContentsAppTile.CLASS_ID, appId);
                list.Add(itemID);
            }

            items = list.ToArray();
            return true;
        }

        /// <summary>
        /// Order matters here: blacklist matching works on package IDs, so it must run before the
        /// store ID mapping. Whitelist entries are compared as store IDs, so they must be added
        /// after that mapping. The install check runs last so whitelisted apps are checked too. Any
        /// exception inside the try gives null.
        /// </summary>
        private List<string> MakeAppList()
        {
            List<string> list = null;
            List<string> storeIdList = null;
            List<string> installedList = null;

            try
            {
                FSLogger.Info("MakeAppList");
                //Get all app list with multiview supported
                list = GetAppListRemoveBlackList(GetExecutableAppListSupportMultiview());

                // Android apps are appended after the blacklist filter, so they are never matched
                // against the blacklist.
                AddMultiviewSupportAndroidAppList(ref list);

                //Get StoreId list corresonding to PackageId
                storeIdList = GetStoreIdListByPackageId(list);

                if (IsWhiteListFileExist())
                {
                    FSLogger.Error("Need to include whiteList");
                    AddWhiteListToSupportAppList(ref storeIdList);
                }

                //Filtering installed apps
                installedList = GetInstalledAppListInSupportAppList(storeIdList);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get make AppList " + e.Message);
            }

            return installedList;
        }

        /// <summary>
        /// Each non-empty line is looked up in AppDB. Its store ID is appended only if the lookup
        /// succeeds, the store ID is non-empty and not already in the list, and an icon path
        /// exists. The list is changed in place, so entries added before a read error are kept.
        /// </summary>
        private void AddWhiteListToSupportAppList(ref List<string> list)
        {
            FSLogger.Error("AddWhiteListToSupportAppList");
            int count = 0;
            List<string> addedInThisCall = new List<string>();
            try
            {
                foreach (string s in File.ReadLines(WHITELISTFILE))
                {
                    FSLogger.Info(String.Format("{0}: {1}", count++, s));
                    // Both the AppId and the StoreId of each app added in this call are kept, so a
                    // later whitelist line that matches either one is skipped here.
                    if (addedInThisCall.Contains(s))
                    {
                        FSLogger.Error(s+" is already added.");
                        continue;
                    }

                    // Empty lines are skipped. They are still checked against this call's list and
                    // counted in the log first.
                    if (!String.IsNullOrEmpty(s))
                    {
                        DownloadableApp appInfo = null;
                        AppDB appDB = new AppDB();
                        try
                        {
                            appInfo = appDB.GetDownloadableApp(s);
                        }
                        catch (Exception ex)
                        {
                            FSLogger.Error("Fail to get DownloadableApp Error:" + ex.Message);
                            continue;
                        }

                        if (appInfo == null)
                        {
                            FSLogger.Error("AppInfo is null");
                            continue;
                        }

                        if (String.IsNullOrEmpty(appInfo.StoreId))
                        {
                            FSLogger.Error("StoreId is empty");
                            continue;
                        }

                        // The list holds the mapped store IDs plus any store IDs added earlier in
                        // this call, so one store ID is never added twice.
                        if (list.Exists(x => x == appInfo.StoreId))
                        {
                            FSLogger.Info("[" + appInfo.AppId + "][" + appInfo.StoreId + "] is already included.");
                            continue;
                        }

                        if (String.IsNullOrEmpty(appInfo.IconPath))
                        {
                            FSLogger.Error("IconPath is empty");
                            continue;
                        }
                        else
                        {
                            FSLogger.Info("Add [" + appInfo.AppId + "][" + appInfo.StoreId + "] to list.");
                            addedInThisCall.Add(appInfo.AppId);
                            addedInThisCall.Add(appInfo.StoreId);
                            // The singleton list lives across calls and is never cleared here, so
                            // it builds up every whitelisted AppId and StoreId. The Contains
                            // checks keep it free of duplicates.
                            if (!Singleton<CompMVWhiteContentsList>.GetInstance().addedWhiteList.Contains(appInfo.AppId))
                                Singleton<CompMVWhiteContentsList>.GetInstance().addedWhiteList.Add(appInfo.AppId);
                            if (!Singleton<CompMVWhiteContentsList>.GetInstance().addedWhiteList.Contains(appInfo.StoreId))
                                Singleton<CompMVWhiteContentsList>.GetInstance().addedWhiteList.Add(appInfo.StoreId);
                            list.Add(appInfo.StoreId);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to read mvwhitelist file log. err : " + e.Message);
            }
        }

        private bool IsWhiteListFileExist()
        {
            return File.Exists(WHITELISTFILE);

        }

        /// <summary>
        /// Keeps the input order and any duplicates; a store ID counts as installed if either check
        /// in IsInstalledApp succeeds.
        /// </summary>
        private List<string> GetInstalledAppListInSupportAppList(List<string> list)
        {
            FSLogger.Info(String.Format("GetInstalledAppListInSupportAppList Count:[{0}]", list.Count));
            List<string> installedList = new List<string>();

            foreach (var supportApp in list)
            {
                if (IsInstalledApp(supportApp))
                {
                    installedList.Add(supportApp);
                }
            }

            return installedList;
        }

        /// <summary>
        /// Package IDs with no store ID are dropped. Two package IDs that map to the same store ID
        /// both add it, so duplicates can pass through.
        /// </summary>
        private List<string> GetStoreIdListByPackageId(List<string> list)
        {
            FSLogger.Info(String.Format("GetStoreIdListByPackageId Count:[{0}]", list.Count));
            List<string> storeIdList = new List<string>();

            foreach (var supportApp in list)
            {
                var storeId = GetStoreIdByPackageId(supportApp);
                FSLogger.Info("PackageId:[" + supportApp + "], StoreId:[" + storeId + "]");

                if (String.IsNullOrEmpty(storeId))
                {
                    FSLogger.Error("Fail to get StoreId.");
                    continue;
                }

                storeIdList.Add(storeId);
            }

            return storeIdList;
        }


        /// <summary>
        /// Returns a new list and leaves the input list unchanged.
        /// </summary>
        private List<string> GetAppListRemoveBlackList(List<string> list)
        {
            FSLogger.Info("GetAppListRemoveBlackList");
            var playAppList = new List<string>();

            foreach (string app in list)
            {
                if (blackList.Exists(x => x == app))
                {
                    continue;
                }
                FSLogger.Info(app + " is support App");
                playAppList.Add(app);
            }

            return playAppList;
        }

        /// <summary>
        /// Merges the apps flagged "true" under any of the three metadata keys, keeping each app
        /// once in first-seen order. For example, an app with multiview_support=true and
        /// multiview_min_resource=graphic appears only in the graphic instance.
        /// </summary>
        private List<string> GetExecutableAppListSupportMultiview()
        {
            FSLogger.Info("GetExecutableAppListSupportMultiview");
            List<string> excutableAppList = new List<string>();
            var multiViewSearchList = new List<string>();
            multiViewSearchList.Add("multiview_support");
            multiViewSearchList.Add("multiview_support_new");
            multiViewSearchList.Add("multiview_menu_enable");

            List<string> multiviewMinResourceAppList;
            // Fetched once before the loop, because every key's results are filtered against this
            // same set.
            Singleton<AppInfo>.GetInstance().GetExecutableAppListIncludingMeta("multiview_min_resource", "graphic", out multiviewMinResourceAppList);

            foreach (string multiviewMetaDataKey in multiViewSearchList)
            {
                List < string > multiviewSupportedApps = new List<string>();
                Singleton<AppInfo>.GetInstance().GetExecutableAppListIncludingMeta(multiviewMetaDataKey, "true", out multiviewSupportedApps);
                FSLogger.Info("Check Multiview Support with : " + multiviewMetaDataKey);

                foreach (string multiviewSupportedApp in multiviewSupportedApps)
                {
                    FSLogger.Error("MultiScreen Support Application: " + multiviewSupportedApp);
                    if (!excutableAppList.Contains(multiviewSupportedApp))
                    {
                        if (isGraphicOnly)
                        {
                            if (multiviewMinResourceAppList.Contains(multiviewSupportedApp))
                            {
                                excutableAppList.Add(multiviewSupportedApp);
                            }
                        }
                        else
                        {
                            if (!multiviewMinResourceAppList.Contains(multiviewSupportedApp))
                            {
                                excutableAppList.Add(multiviewSupportedApp);
                            }
                        }
                    }
                }
            }

            return excutableAppList;
        }

        /// <summary>
        /// Changes the caller's list directly. It does nothing in graphic-only mode, and the
        /// appended Android IDs are not checked for duplicates.
        /// </summary>
        private void AddMultiviewSupportAndroidAppList(ref List<string> multiviewSupportedAppList)
        {
            if (isGraphicOnly){
                return; 
            }
            List<string> multiviewSupportedAndroidAppList;
            Singleton<AppInfo>.GetInstance().GetAndroidMultiviewSupportAppList(out multiviewSupportedAndroidAppList);
            multiviewSupportedAppList.AddRange(multiviewSupportedAndroidAppList);
            
        }

        /// <summary>
        /// A package counts as installed only if it resolves and has a non-empty icon path. A
        /// lookup exception is logged and reported as not installed.
        /// </summary>
        private bool IsInstalledAppWithPackageId(string packageId)
        {
            try
            {
                Package package = PackageManager.GetPackage(packageId);
                if (package != null && !String.IsNullOrEmpty(package.IconPath))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                FSLogger.Error("fail to get package " + packageId);
            }

            return false;
        }

        /// <summary>
        /// If no store ID comes back but the package is installed, the package ID itself is used.
        /// For example, package "p" with an empty store ID returns "p", and IsInstalledApp later
        /// tries "p" again as a package ID.
        /// </summary>
        private string GetStoreIdByPackageId(string packageId)
        {
            FSLogger.Info("GetStoreIdByPackageId : " + packageId);

            string storeId = string.Empty;
            try
            {
                // The store ID stays empty if this call throws or fills nothing, and the fallback
                // below then decides the result.
                Singleton<WebAppCommon>.GetInstance().GetStoredId(packageId, ref storeId);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get StoreId. " + e.Message);
            }

            if (String.IsNullOrEmpty(storeId) && IsInstalledAppWithPackageId(packageId))
            {
                return packageId;
            }

            return storeId;
        }

        /// <summary>
        /// Tries the store ID with FSPackageInstaller first, then treats the same string as a
        /// package ID. The second check covers the package-ID fallback from GetStoreIdByPackageId.
        /// </summary>
        private bool IsInstalledApp(string storeId)
        {
            FSLogger.Info("IsInstalledApp:[" + storeId + "]");
            var package = new FSPackageInstaller();
            if (package.IsInstalled(storeId))
            {
                FSLogger.Info(storeId + " is installed now");
                return true;
            }
            else if (IsInstalledAppWithPackageId(storeId))
            {
                FSLogger.Info("package " + storeId + " is installed now");
                return true;
            }
            else
            {
                FSLogger.Error(storeId + " is not installed");
            }

            return false;
        }
    }

    /// <summary>
    /// Shared holder, reached through Singleton, for the AppIds and StoreIds added from the
    /// whitelist file by AddWhiteListToSupportAppList.
    /// </summary>
    public class CompMVWhiteContentsList : Singleton<CompMVWhiteContentsList>
    {
        public List<string> addedWhiteList { get; set; } = new List<string>();
    }
}
