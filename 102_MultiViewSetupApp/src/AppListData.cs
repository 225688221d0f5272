/*
 * Builds the list of apps offered for multiview once, when the singleton is constructed, and
 * reports where the apps item sits. If the platform config enables apps support, installed apps
 * whose multiview metadata is "true" are split into graphic-only and normal lists. Android
 * multiview apps join the normal list, the fixed blacklist is removed from both lists, and
 * whitelist-file entries not yet present are added to the normal list. Each id that resolves as
 * installed becomes an AppsItemData with title, icon and runtime id. Callers then read the cached
 * list, which nothing here rebuilds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;

namespace MultiViewSetupApp
{
    /// <summary>
    /// Singleton with a private constructor, so the list build below runs once per instance and the
    /// result is served from memory afterwards.
    /// </summary>
    class AppListData : Singleton<AppListData>
    {
        public const string META_MULTIVIEW_SUPPORT = "multiview_support";
        public const string META_MULTIVIEW_SUPPORT_NEW = "multiview_support_new";
        public const string META_MULTIVIEW_SUPPORT_TRUE = "true";
        public const string META_MULTIVIEW_MIN_RESOURCE = "multiview_min_resource";
        /// <summary>
        /// Value of the min-resource metadata key that sends an app to the graphic list instead of
        /// the normal one.
        /// </summary>
        public const string META_MULTIVIEW_GRAPHIC_ONLY = "graphic";

        /// <summary>
        /// Read once at construction from system config, and NONE when the config key cannot be
        /// read.
        /// </summary>
        public AppsItemPosition itemSupportPosition;
        private List<AppsItemData> appDataList = null;
        /// <summary>
        /// AppId and StoreId of every whitelist entry accepted during the current build, used to
        /// add an app only once when the file names it by both ids.
        /// </summary>
        private List<string> addedWhiteList = new List<string>();

        private readonly string WHITELISTFILE = "/home/owner/share/mvwhitelist";

        private AppListData()
        {
            Initiallize();
        }

        private void Initiallize()
        {
            MakeAppList(out appDataList);
            itemSupportPosition = GetAppsSupportPosition();
        }

        private bool IsAppsSupport()
        {
            return Tizen.TV.System.Config.system_info.GetCustomBoolean(MMOConfig.FMS_MULTIVIEW_APPS_SUPPORT);
        }
        public bool IsAppsLeftOnly()
        {
            // NONE counts as left-only too, so a missing position key behaves like LEFT.
            return (itemSupportPosition == AppsItemPosition.LEFT || itemSupportPosition == AppsItemPosition.NONE);
        }
        private AppsItemPosition GetAppsSupportPosition()
        {
            try
            {
                // The raw integer is cast straight to the enum, and any exception from the lookup
                // yields NONE.
                return (AppsItemPosition)Tizen.TV.System.Config.system_info.GetCustomInt(MMOConfig.FMS_MULTIVIEW_APPS_SUPPORT_POSITION);
            }
            catch (Exception)
            {
                FSLogger.Error("GetAppsSupportPosition Value is not Exist");
                return AppsItemPosition.NONE;
            }
        }

        private void MakeAppList(out List<AppsItemData> appDataList)
        {
            // The out list is assigned before anything can fail, so a disabled feature or an
            // exception leaves an empty, non-null cache and GetDataCount returns zero.
            appDataList = new List<AppsItemData>();
            List<string> graphicAppList = null;
            List<string> normalAppList = null;
            try
            {
                if (!IsAppsSupport())
                {
                    FSLogger.Info("IsAppsSupport false");
                    return;
                }
                FSLogger.Info("m_MakeAppList");

                GetAppListIncludingMeta(out normalAppList, out graphicAppList);
                // Android ids are appended to the normal list only, with no duplicate check.
                GetMultiviewSupportAndroidAppList(ref normalAppList);

                FSLogger.Error("===============================");
                List<string> listBlackList = null;
                listBlackList = GetBlackListFileData();
                // The blacklist runs after the Android merge, so it also hides Android and graphic
                // apps. List.Remove drops only the first matching occurrence.
                foreach (string item in listBlackList)
                {
                    if (normalAppList.Remove(item))
                    {
                        FSLogger.Info("BlackList " + item + " removed in normalAppList");
                    }

                    if (graphicAppList.Remove(item))
                    {
                        FSLogger.Info("BlackList " + item + " removed in graphicAppList");
                    }
                }
                FSLogger.Error("===============================");

                List<string> listWhiteList = null;
                listWhiteList = GetWhiteListFileData();
                // Reset so the dedupe set reflects only this build's whitelist pass.
                addedWhiteList.Clear();

                // Whitelist entries go only into the normal list, and because this runs after the
                // blacklist, a blacklisted id listed in the file comes back. The exact-string
                // check runs first. IsAddedWhiteListFile is reached only for new strings and
                // records the app's ids as a side effect.
                foreach (string item in listWhiteList)
                {
                    if (!normalAppList.Exists(comp => comp.Equals(item)) 
                        && !IsAddedWhiteListFile(item))
                    {
                        FSLogger.Info("WhiteList " + item + " Added");
                        normalAppList.Add(item);
                    }
                }

                FSLogger.Error("===============================");

                // The resulting order is installed normal apps in list order, followed by
                // installed graphic apps. Ids that are not installed are only logged.
                foreach (string appId in normalAppList)
                {
                    bool isInstalled = IsInstalledApp(appId);
                    if (isInstalled)
                    {
                        FSLogger.Error("NormalApp " + appId + " is installed now");
                        appDataList.Add(GetAppData(appId));
                    }
                    else
                    {
                        FSLogger.Error(appId + " is not installed");
                    }
                }

                foreach (string appId in graphicAppList)
                {
                    bool isInstalled = IsInstalledApp(appId);
                    if (isInstalled)
                    {
                        FSLogger.Error("GraphicApp " + appId + " is installed now");
                        appDataList.Add(GetAppData(appId, true));
                    }
                    else
                    {
                        FSLogger.Error(appId + " is not installed");
                    }
                }

                FSLogger.Error("===============================");

            }
            catch (Exception ex)
            {
                // An exception part-way through keeps whatever items were already added to the
                // list.
                FSLogger.Error("Fail to get make AppList " + ex.Message);
            }
        }
        /// <summary>
        /// Makes two probes with the same string: first the installer check as a store id, then a
        /// package lookup as a package id. An exception in either probe gives false.
        /// </summary>
        private bool IsInstalledApp(string storeId)
        {
            FSLogger.Info("IsInstalledApp:[" + storeId + "]");
            try
            {
                FSPackageInstaller fsPkgInstaller = new FSPackageInstaller();
                if (fsPkgInstaller.IsInstalled(storeId))
                {
                    FSLogger.Info(storeId + " is installed now");
                    return true;
                }
                else if (IsInstalledAppWithPackageId(storeId))
                {
                    FSLogger.Info("package " + storeId + " is installed now");
                    return true;
                }
		
            }
            catch (Exception ex)
            {
                FSLogger.Error("Fail to get package " + ex.Message);
                return false;
            }
            FSLogger.Error(storeId + " is not installed");
            return false;
        }

        private bool IsInstalledAppWithPackageId(string packageId)
        {
            Package package = PackageManager.GetPackage(packageId);
            // A package counts as installed only if it also has a non-empty icon path.
            return (package != null && !string.IsNullOrEmpty(package.IconPath));
        }

        /// <summary>
        /// Returns false without recording anything when no app info is found, so such ids are
        /// never deduplicated. Otherwise it returns true if either id was seen before, or records
        /// both ids and returns false.
        /// </summary>
        private bool IsAddedWhiteListFile(string appId)
        {
            var fsAppInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(appId);
            if (fsAppInfo == null)
            {
                FSLogger.Error(appId + " WasAppInfo is null.");
                return false;
            }

            if (addedWhiteList.Contains(fsAppInfo.AppId) || addedWhiteList.Contains(fsAppInfo.StoreId))
            {
                FSLogger.Error(appId + " is already added.");
                return true;
            }
            else
            {
                addedWhiteList.Add(fsAppInfo.AppId);
                addedWhiteList.Add(fsAppInfo.StoreId);
                return false;
            }

        }


        private void GetAppListIncludingMeta(out List<string> normalAppList, out List<string> graphicAppList)
        {
            normalAppList = new List<string>();
            graphicAppList = new List<string>();

            // The two metadata keys are queried in turn. An app declaring both keys comes back
            // twice, and the Contains checks below keep each list free of repeats.
            List<string> METAs = new List<string>();
            METAs.Add(META_MULTIVIEW_SUPPORT);
            METAs.Add(META_MULTIVIEW_SUPPORT_NEW);

            // Matched against app metadata by key and value together, so only min resource equal
            // to graphic marks an app as graphic-only.
            KeyValuePair<string, string> metaResourceOnlyGraphic = new KeyValuePair<string, string>(META_MULTIVIEW_MIN_RESOURCE, META_MULTIVIEW_GRAPHIC_ONLY);
            foreach (string meta in METAs)
            {
                ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                filter.Filter.Add(meta, META_MULTIVIEW_SUPPORT_TRUE);

                // Blocks on the async query by waiting for the result, inside the constructor
                // path.
                var applicationInfos = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                FSLogger.Error("Check Multiview Support with : " + meta);
                foreach (ApplicationInfo appInfo in applicationInfos)
                {
                    if (appInfo.Metadata != null && appInfo.Metadata.Contains(metaResourceOnlyGraphic))
                    {
                        FSLogger.Error("MultiScreen Support Graphic ApplicationId: " + appInfo.ApplicationId);
                        if (!graphicAppList.Contains(appInfo.ApplicationId))
                        {
                            graphicAppList.Add(appInfo.ApplicationId);
                        }
                    }
                    else
                    {
                        FSLogger.Error("MultiScreen Support Normal ApplicationId: " + appInfo.ApplicationId);
                        if (!normalAppList.Contains(appInfo.ApplicationId))
                        {
                            normalAppList.Add(appInfo.ApplicationId);
                        }
                    }
                }
            }
        }


        private void GetMultiviewSupportAndroidAppList(ref List<string> appList)
        {
            appList.AddRange(Tizen.TV.Android.Utils.ConfigManager.GetAndroidMultiviewSupportApps());
        }

		/// <summary>
		/// The list is built in code, not read from a file: a fixed set of ids, plus one more id
		/// depending on two config flags.
		/// </summary>
		private List<string> GetBlackListFileData()
		{
            FSLogger.Error("GetBlackListFileData");
			List<string> blackList = new List<string>();
            blackList.Add("org.tizen.ScreenMirroring-app-tv");
            blackList.Add("com.quavilor.tv.iot-dashboard");
            blackList.Add("org.tizen.btappui");
            blackList.Add("com.quavilor.tv.cobalt-yt");
            blackList.Add("com.quavilor.tv.airplay-app");
            blackList.Add("com.quavilor.tv.airplay-app-2");
            blackList.Add("org.tizen.tv-viewer");
            blackList.Add("XPkceUl3N4.UsbCamApp");
            blackList.Add("com.quavilor.tv.UsbCameraApp");
            blackList.Add("p2p-asm-UI");

			// The browser app is blacklisted unless both config flags are true.
			if (!CommonConfig.IsKnoxBrowserSupportActivate || !CommonConfig.IsRemoteaccessCloudServieSupport)
				blackList.Add("com.quavilor.tv.knox-browser");
                
			return blackList;
		}

		/// <summary>
		/// Treats each line of the whitelist file as one app id, with no trimming or blank-line
		/// skipping. A read failure is logged and the lines collected so far are returned, which is
		/// an empty list if the file could not be opened.
		/// </summary>
		private List<string> GetWhiteListFileData()
		{
            FSLogger.Error("GetWhiteListFileData");
			List<string> whiteList = new List<string>();
			try
			{
				foreach (String line in File.ReadLines(WHITELISTFILE))
				{
					whiteList.Add(line);
				}
			}
			catch (Exception e)
			{
				FSLogger.Error("Fail to read mvwhitelist file log. err : " + e.Message);
			}
			return whiteList;
		}

		/// <summary>
		/// Fills an item from web app info first and falls back to Tizen package data.
		/// </summary>
		private AppsItemData GetAppData(string appId, bool isGraphicApp = false)
		{
			FSLogger.Info("ResourceMVContents Data : " + appId);
			AppsItemData itemData = new AppsItemData();
			AppMetaData appMetaData = new AppMetaData(appId);

            var wasAppInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(appId);
            itemData.title = wasAppInfo?.Title;
            itemData.isGraphicApp = isGraphicApp;
            itemData.minResource = appMetaData.MultiviewMinResource;
            itemData.isAndroidApp = Tizen.TV.Android.Utils.ConfigManager.IsMultiviewSupportAndroidApp(appId);

            string iconPath = FSWebApp.GetWasIcon(wasAppInfo, FSWebApp.WasIconType.WasIconType_320x180);

            // Try finding again with Tizen package info if not provided properly
            Package package = GetPackageByStoreId(appId);
            if (package != null)
            {
                // Package data fills only the gaps: an icon or title already found from the web
                // app info is kept.
                if (string.IsNullOrEmpty(iconPath) && !string.IsNullOrEmpty(package.IconPath))
                {
                    iconPath = package.IconPath;
                }

                if (string.IsNullOrEmpty(itemData.title) && !string.IsNullOrEmpty(package.Label))
                {
                    itemData.title = package.Label;
                }
            }

            // A missing icon file is only logged, and the path, possibly null or empty, is still
            // stored.
            if (!File.Exists(iconPath))
            {
                FSLogger.Error("Icon file does not exist.");
            }

            itemData.focused_icon = iconPath;

            // The appID preference is NativeID, then the web app AppId, then the incoming id. For
            // example, with no web app info found, appID equals appId. GetAppItemData matches on
            // this resolved value.
            if (String.IsNullOrEmpty(wasAppInfo?.NativeID))
                itemData.appID = String.IsNullOrEmpty(wasAppInfo?.AppId) ? appId : wasAppInfo?.AppId; //runtime id
            else
                itemData.appID = wasAppInfo?.NativeID;
            FSLogger.Info("appId : " + appId + " icon : " + iconPath + " NativeID: " + itemData.appID);
			itemData.itemType = ItemType.WEBAPP;
			return itemData;
		}

        /// <summary>
        /// Resolves the store id to a package name. If that lookup reports failure, the store id
        /// itself is tried as the package name. Any exception gives null, which GetAppData treats
        /// as no extra data.
        /// </summary>
        private Package GetPackageByStoreId(string storeId)
        {
            string packageName = string.Empty;
            try
            {
                if (WebAppCommon.GetInstance().GetPackageName2(storeId, ref packageName))
                {
                    FSLogger.Error("GetPackageByStoreId storeId : " + storeId + ", packageName : " + packageName);
                    return PackageManager.GetPackage(packageName);
                }
                else
                {
                    FSLogger.Error("Fail to get " + storeId + " package name. get package from storeid");
                    return PackageManager.GetPackage(storeId);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get package " + packageName + " error = " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the cached list itself, so changes made by a caller are seen by every later
        /// reader.
        /// </summary>
        public List<AppsItemData> GetDataList()
        {
            return appDataList;
        }

        public int GetDataCount()
        {
            return appDataList.Count;
        }

        /// <summary>
        /// Linear search on the resolved appID. On a miss it returns a new item carrying only the
        /// id, never null.
        /// </summary>
        public AppsItemData GetAppItemData(string appId)
        {
            foreach (var itemData in appDataList)
            {
                if (itemData.appID == appId)
                {
                    return itemData;
                }
            }

            AppsItemData defaultItemData = new AppsItemData();
            defaultItemData.appID = appId;

            return defaultItemData;
        }
    }
}
