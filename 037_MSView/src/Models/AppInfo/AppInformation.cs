/*
 * Turns one identifier, either a store ID or an app ID, into a record of store, web and native
 * IDs, a display name and an icon path, then loads that app's metadata and classifies it. The
 * constructor's order matters: ParsingAppID fills the IDs, AppMetadata is built from the ID it
 * found, and SetAppType reads both. ParsingAppID tries three routes in turn. It tries the
 * downloadable-app lookup first, then the platform package manager, and when the package manager
 * throws it falls back to config lists. IsInstalled and IsLocked query live state by StoreId on
 * each call and are not cached.
 */
using System;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System.Config;
using Tizen.Applications;
using Tizen.TV.Service.SourceList;
using MSView.Common;
using MSView.Controls.SourceInfo;

namespace MSView.Models.AppInfo
{
    public class AppInformation
    {
        /// <summary>
        /// Holds the raw constructor argument; ParsingAppID only rewrites its own parameter copy,
        /// so a mapped store ID never reaches Key.
        /// </summary>
        public string Key { get; private set; } = string.Empty;
        public string NativeId { get; private set; } = string.Empty;
        public string WebAppId { get; private set; } = string.Empty;
        public string StoreId { get; private set; } = string.Empty;
        public string Name { get; private set; } = string.Empty;
        public string IconPath { get; private set; } = string.Empty;
        public AppMetadata AppMeta { get; private set; } = null;

        /// <summary>
        /// Starts as a fresh CurrentSourceInfo and this class never replaces it.
        /// </summary>
        public CurrentSourceInfo SourceInfo { get; private set; } = new CurrentSourceInfo();

        public AppType AppType { get; private set; } = AppType.None;


        public AppInformation(string appidORstoreid)
        {
            Key = appidORstoreid;
            ParsingAppID(appidORstoreid);
            // Metadata is keyed by NativeId when one was found; only a downloadable app with no
            // native ID falls through to WebAppId.
            if (!string.IsNullOrEmpty(NativeId))
            {
                AppMeta = new AppMetadata(NativeId);
            }
            else
            {
                AppMeta = new AppMetadata(WebAppId);
            }

            SetAppType();
            FSLogger.Error(string.Format("AppInfo[{0}] ==> storeid:{1}, webappid:{2}, nativeid:{3}, Name:{4}, IconPath:{5}",
                AppType, StoreId, WebAppId, NativeId, Name, IconPath));
        }

        /// <summary>
        /// An empty StoreId counts as installed, because only identifiers resolved with a store ID
        /// can be checked against the package installer.
        /// </summary>
        public bool IsInstalled()
        {
            if (string.IsNullOrEmpty(StoreId))
            {
                return true;
            }
            else
            {
                var packageInstaller = new FSPackageInstaller();
                return packageInstaller.IsInstalled(StoreId);
            }
        }

        /// <summary>
        /// Reports false when no downloadable-app record matches StoreId; otherwise it returns that
        /// record's lock flag.
        /// </summary>
        public bool IsLocked()
        {
            DownloadableApp appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(StoreId);
            if (appInfo != null)
            {
                FSLogger.Error(string.Format("[{0}] isLocked:[{1}]", StoreId, appInfo.IsLocked));
                return appInfo.IsLocked;
            }
            else
                return false;
        }

        /// <summary>
        /// Checks run in priority order and the first match wins. For example, an app with min
        /// resource "graphic" that is also in TvViewerList becomes Graphic, and an Android app on
        /// MobileAppList becomes Mobile. AppMeta is already set by the constructor, so it is not
        /// null here.
        /// </summary>
        private void SetAppType()
        {
            if (AppMeta.MultiviewMinResource == "graphic")
            {
                AppType = AppType.Graphic;
                return;
            }

            if (MVConfig.TvViewerList.Contains(NativeId))
            {
                AppType = AppType.Source;
                return;
            }

            if (MVConfig.MobileAppList.Contains(NativeId))
            {
                AppType = AppType.Mobile;
                return;
            }

            if ("com.quavilor.tv.UsbCameraApp".Equals(NativeId))
            {
                AppType = AppType.USBCamera;
                return;
            }
            if (AppMeta.IsAndroidApp)
            {
                AppType = AppType.Android;
                return;
            }

            AppType = AppType.Normal;
        }

        private void ParsingAppID(string appidORstoreid)
        {
            // IDs on YoutubeAppIDList are swapped for their store ID before the lookup, so they
            // resolve through the downloadable-app record.
            if (MVConfig.YoutubeAppIDList.Contains(appidORstoreid))
            {
                appidORstoreid = MVConfig.GetStoreIdFromAppId(appidORstoreid);
            }

            DownloadableApp appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(appidORstoreid);
            if (appInfo != null)
            {
                FSLogger.Error("[" + appidORstoreid + "] is downloadable app.");

                // Null or empty fields from the record are stored as string.Empty, keeping these
                // properties non-null.
                StoreId = string.IsNullOrEmpty(appInfo.StoreId) ? string.Empty : appInfo.StoreId;
                WebAppId = string.IsNullOrEmpty(appInfo.AppId) ? string.Empty : appInfo.AppId;
                NativeId = string.IsNullOrEmpty(appInfo.NativeID) ? string.Empty : appInfo.NativeID;
                Name = appInfo.Title;
                IconPath = FSWebApp.GetWasIcon(appInfo, FSWebApp.WasIconType.List);
                return;
            }

            try
            {
                // This call doubles as an existence check: if it throws, control jumps to the
                // catch fallback before any property is set. Its result is a package ID, used only
                // to find a default icon.
                string nativeId = Tizen.Applications.PackageManager.GetPackageIdByApplicationId(appidORstoreid);
                StoreId = string.Empty;
                WebAppId = string.Empty;
                NativeId = appidORstoreid;
                Name = GetNativeName(appidORstoreid);
                IconPath = GetNativeIconPath(appidORstoreid);
                //get default icon
                if (string.IsNullOrEmpty(IconPath) && Tizen.Applications.PackageManager.GetPackage(nativeId) is Package app)
                {
                    IconPath = app.IconPath;
                }
                FSLogger.Error("nativeid:" + NativeId + ", packageid:" + nativeId);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get nativeid:" + e.Message);

                // TV-viewer IDs keep an empty StoreId, so IsInstalled reports true for them. Any
                // other unresolved ID gets a store ID from MVConfig instead.
                if (MVConfig.TvViewerList.Contains(appidORstoreid))
                {
                    FSLogger.Error("This is TV-Viewer");

                    StoreId = string.Empty;
                    WebAppId = string.Empty;
                    NativeId = appidORstoreid;
                    Name = string.Empty;
                    IconPath = string.Empty;

                    FSLogger.Error("storeid:" + StoreId);
                }
                else
                {
                    StoreId = MVConfig.GetStoreIdFromAppId(appidORstoreid);
                    WebAppId = string.Empty;
                    NativeId = appidORstoreid;
                    Name = string.Empty;
                    IconPath = string.Empty;

                    FSLogger.Error("storeid:" + StoreId);
                }
            }
        }

        /// <summary>
        /// To get app name of native app using app id
        /// </summary>
        /// <param name="appId"></param>
        /// <returns>app name</returns>
        private string GetNativeName(string appId)
        {
            // Returns a display name, falling back to the app ID itself whenever no better name is
            // found.
            FSLogger.Error("GetNativeName appId:" + appId);

            if (MVConfig.YoutubeAppIDList.Contains(appId))
            {
                var sid = MVConfig.GetStoreIdFromAppId(appId);
                var appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(sid);
                if (appInfo == null)
                {
                    FSLogger.Error("Fail to get FSWebAppInfo about Youtube Family - [" + appId + "|" + sid + "]");
                    return appId;
                }

                return appInfo.Title;
            }
            if (appId == "com.quavilor.tv.digitalbutler-app")
            {
                var Localset = system_info.GetString(SystemInfoKeye.LocalSet);
                FSLogger.Error("Set SmartThings App Name, localset: " + Localset);

                // These two LocalSet values select the alternate name. Every other value,
                // including an empty one, yields the default name.
                if (Localset == "EA_CHINA" || Localset == "CHI_DTV")
                {
                    return "Quavilor Connect";
                }
                return "SmartThings";
            }

            try
            {
                // The package label replaces the ID only when it is non-empty; any exception is
                // logged and the ID is returned unchanged.
                if (PackageManager.GetPackage(appId) is Package app && !string.IsNullOrEmpty(app.Label))
                {
                    FSLogger.Error(string.Format("[{0}] Label : [{1}]", appId, app.Label));

                    appId = app.Label;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }

            return appId;
        }

        /// <summary>
        /// To get path of app icon of native app using app id
        /// </summary>
        /// <param name="appId"></param>
        /// <returns>path of app icon</returns>
        private string GetNativeIconPath(string appId)
        {
            // Only two kinds of ID get a path here. Every other ID returns empty, and ParsingAppID
            // then falls back to the package's own icon.
            FSLogger.Error("GetNativeIconPath appId:[" + appId + "]");

            if (MVConfig.YoutubeAppIDList.Contains(appId))
            {
                var sid = MVConfig.GetStoreIdFromAppId(appId);
                var appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(sid);
                if (appInfo == null)
                {
                    FSLogger.Error("Fail to get FSWebAppInfo about Youtube Family - [" + appId + "|" + sid + "]");
                }

                return FSWebApp.GetWasIcon(appInfo, FSWebApp.WasIconType.List);
            }
            else if (appId == "com.quavilor.tv.digitalbutler-app")
            {
                // Tizen Lite builds get the PNG variant of the icon and all others get the SVG.
                if (FSSystemProperty.IsTizenLite)
                {
                    return ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_icon_contents_camera_f.png");
                }
                return ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_icon_contents_camera_f.svg");
            }

            return string.Empty;
        }
    }
}
