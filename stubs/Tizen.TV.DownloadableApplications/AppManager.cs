// Stand-in for the TV's app store service (Tizen.TV.DownloadableApplications): the downloaded apps
// are read from the run's settings by store id:
//   store.<storeId>.appid=<appId>   store.<storeId>.title=...   store.<storeId>.type=...
//   store.<storeId>.usb=true   store.<storeId>.locked=true   store.<storeId>.need_uninstall=true
//   store.<storeId>.icondir=<dir/>   store.<storeId>.iconpath=<file>   store.<storeId>.version=<v>
//   store.<storeId>.contentid=   store.<storeId>.package=   store.<storeId>.runtitle=   store.<storeId>.builtin=true
//   store.<storeId>.android=true (an Android app)   store.<storeId>.nativeid=
// An install request prints `appstore: install <storeId>` and is refused as unpaid (the handler
// gets STATUS_INSTALL_FAILED on the main loop); an uninstall prints `appstore: uninstall <storeId>`.
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.TV.DownloadableApplications
{
    public class DownLoadableAppException : Exception
    {
        public DownLoadableAppException(string message) : base(message)
        {
        }
    }

    /// <summary>An app the store has installed.</summary>
    public class DownloadableApp
    {
        internal DownloadableApp(string storeId)
        {
            StoreId = storeId;
        }

        private string Get(string key, string fallback = null) => Host.Setting("store." + StoreId + "." + key, fallback);

        public string StoreId { get; }
        public string AppId => Get("appid");
        public string NativeID => Get("nativeid", "");
        public string Title => Get("title", "");
        public string Type => Get("type", "");
        public bool IsUSBApp => Get("usb", "false") == "true";
        public bool IsLocked => Get("locked", "false") == "true";
        public bool IsNeedUninstall => Get("need_uninstall", "false") == "true";
        public string FirstscreenIconDir => Get("icondir");
        public string FirstscreenIconPath => Get("iconpath");
        public string Version => Get("version", "");
        public string ContentID => Get("contentid", "");
        public string PackageName => Get("package", AppId);
        public string Runtitle => Get("runtitle", "");
        public string InstalledPath => Get("installedpath", "");
        public string IconPath => Get("iconpath", "");
        public string AppsPanelIconPath => Get("panelicon", "");
        public string InstallDate => Get("installdate", "");
        public string WidgetCategory => Get("widgetcategory", "");
        public long Size => long.TryParse(Get("size", "0"), out var v) ? v : 0;
        public int UseCount => int.TryParse(Get("usecount", "0"), out var v) ? v : 0;
        public int AppIndex => int.TryParse(Get("index", "0"), out var v) ? v : 0;
        public int InstallState => int.TryParse(Get("installstate", "0"), out var v) ? v : 0;
        public bool IsHidden => Get("hidden", "false") == "true";
        public bool IsSupportVoice => Get("voice", "false") == "true";
        public bool IsSupportGesture => Get("gesture", "false") == "true";
        public bool IsNetwork => Get("network", "false") == "true";
        public bool IsRemovable => Get("removable", "true") == "true";
        public bool IsDisplay => Get("display", "true") == "true";
        public bool IsNeedLogin => Get("need_login", "false") == "true";
        public bool IsNeedUpdate => Get("need_update", "false") == "true";
        public int InstalledSourceType => int.TryParse(Get("sourcetype", "0"), out var v) ? v : 0;
        public bool IsUpdated => Get("updated", "false") == "true";
        public bool IsTicker => Get("ticker", "false") == "true";
        public bool IsMultiScreen2 => Get("multiscreen2", "false") == "true";
        public bool IsMultiTasking => Get("multitasking", "false") == "true";
        public bool IsAgeAuth => Get("ageauth", "false") == "true";
        public int AgeLimit => int.TryParse(Get("agelimit", "0"), out var v) ? v : 0;
        public bool Gamepad => Get("gamepad", "false") == "true";

        public enum AppsFeature
        {
            None,
            Featured,
        }

        public enum AppsPremiumGame
        {
            None,
            Premium,
        }

        public AppsFeature Featured => Get("featured", "false") == "true" ? AppsFeature.Featured : AppsFeature.None;
        public AppsPremiumGame IsPremiumGame => Get("premiumgame", "false") == "true" ? AppsPremiumGame.Premium : AppsPremiumGame.None;

        public enum AppsType
        {
            BuiltIn,
            Download,
            Web,
            AndroidAppv2,
            // The names the multi-view component (080) uses.
            ANDROID_APP = AndroidAppv2,
            Android = AndroidAppv2,
            APK = AndroidAppv2,
            ANDROIDAPP = AndroidAppv2,
        }

        /// <summary>store.&lt;storeId&gt;.builtin=true for an app that comes with the TV.</summary>
        public AppsType AppType => Get("builtin", "false") == "true" ? AppsType.BuiltIn : Get("android", "false") == "true" ? AppsType.AndroidAppv2 : AppsType.Download;
    }

    /// <summary>Whether the store's app list is in step with the server: setting appstore.dbsync (Ok unless Fail).</summary>
    public enum WASDBSyncState
    {
        Ok,
        Fail,
        // The names the art app uses.
        Ready = Ok,
        SYNC_DONE = Ok,
        // names the art UI (067) uses
        WAS_DB_SYNC_DONE,
    }

    public enum APPFeature
    {
        All,
    }

    public enum APPViewMode
    {
        Normal,
    }

    public class AppDB
    {
        /// <summary>
        /// The installed app of the store id, or of the app id (callers pass either); throws
        /// DownLoadableAppException when the store has none.
        /// </summary>
        public DownloadableApp GetDownloadableApp(string storeId)
        {
            string id = Host.Setting("store." + storeId + ".appid") != null ? storeId
                : GetAppList(APPFeature.All, APPViewMode.Normal).FirstOrDefault(app => app.AppId == storeId)?.StoreId;
            if (string.IsNullOrEmpty(storeId) || id == null)
            {
                throw new DownLoadableAppException("No installed app " + storeId);
            }
            return new DownloadableApp(id);
        }

        public string GetAppId(string storeId)
        {
            return string.IsNullOrEmpty(storeId) ? null : Host.Setting("store." + storeId + ".appid");
        }

        /// <summary>
        /// The store's record of an installed app (by its app id): the setting app.&lt;appId&gt;.storejson
        /// (a JSON text with app_info: [{title, app_id, is_hidden, is_lock, home_recent_policy}]);
        /// null when none.
        /// </summary>
        public string GetDownloadableAppJson(string appId)
        {
            return string.IsNullOrEmpty(appId) ? null : Host.Setting("app." + appId + ".storejson");
        }

        public void GetDBSyncStatus(out WASDBSyncState state)
        {
            state = Host.Setting("appstore.dbsync", "Ok") == "Fail" ? WASDBSyncState.Fail : WASDBSyncState.Ok;
        }

        /// <summary>The installed apps: each store id that has store.&lt;id&gt;.appid.</summary>
        public List<DownloadableApp> GetAppList(APPFeature feature, APPViewMode viewMode)
        {
            lock (Host.Settings)
            {
                return Host.Settings.Keys.Where(k => k.StartsWith("store.") && k.EndsWith(".appid"))
                    .Select(k => new DownloadableApp(k.Substring(6, k.Length - 12))).ToList();
            }
        }
    }

    /// <summary>The app an install or uninstall request is for.</summary>
    public class InstallControl
    {
        public InstallControl(string storeId)
        {
            StoreId = storeId;
        }

        public string StoreId { get; }

        public string Id => StoreId;
    }

    public class AppManager
    {
        public enum CallBackEventType
        {
            STATUS_UNKNOWN = 0,
            STATUS_READY,
            STATUS_QUEUE_DOWNLOAD,
            STATUS_DOWNLOADING,
            STATUS_DOWNLOAD_COMPLETED,
            STATUS_DOWNLOAD_FAILED,
            STATUS_DOWNLOAD_CANCELED,
            STATUS_INSTALLING,
            STATUS_INSTALLED,
            STATUS_INSTALL_FAILED,
            STATUS_UPGRADE_READY,
            STATUS_UPGRADING,
            STATUS_UPGRADE_COMPLETED,
            STATUS_UPGRADE_FAILED,
            STATUS_BROKEN,
            STATUS_UNINSTALLED,

            // The names that the CoBA core uses.
            InstallStart = STATUS_QUEUE_DOWNLOAD,
            DownloadProgress = STATUS_DOWNLOADING,
            DownloadSuccess = STATUS_DOWNLOAD_COMPLETED,
            DownloadFailure = STATUS_DOWNLOAD_FAILED,
            DownloadCancel = STATUS_DOWNLOAD_CANCELED,
            InstallProgress = STATUS_INSTALLING,
            InstallSuccess = STATUS_INSTALLED,
            InstallFailure = STATUS_INSTALL_FAILED,

            // The names that the art app uses.
            DownloadFail = STATUS_DOWNLOAD_FAILED,
            InstallFail = STATUS_INSTALL_FAILED,
            UninstallSuccess = STATUS_UNINSTALLED,

            // The name that the MobileBFF component (014) uses.
            CompleteInstall = STATUS_INSTALLED,
            // names the art UI (067) uses
            WAS_EVENT_DOWNLOAD_FAIL = 1,
            WAS_EVENT_DOWNLOAD_PROGRESS = 2,
            WAS_EVENT_DOWNLOAD_SUCCESS = 3,
            WAS_EVENT_INSTALL_FAIL = 4,
            WAS_EVENT_INSTALL_START = 5,
            WAS_EVENT_INSTALL_SUCCESS = 6,
            WAS_EVENT_UNINSTALL_SUCCESS = 7,
            // The names the contents browser (055) uses.
            EventInstallSuccess = STATUS_INSTALLED,
            EventUninstallSuccess = STATUS_UNINSTALLED,
            // The names the lifestyle widget (138) uses.
            DA_DOWNLOADED = STATUS_DOWNLOAD_COMPLETED,
            DA_ALREADY_INSTALLED = 100,
            DA_INSTALL_COMPLETED = STATUS_INSTALLED,
        }

        public enum ErrorCodeEnum
        {
            WAS_ERROR_NONE = 0,
            WAS_ERROR_NOT_PURCHASED = -1,
            WAS_ERROR_NETWORK = -2,
            // The names that the art app uses.
            None = WAS_ERROR_NONE,
            NetworkFail = WAS_ERROR_NETWORK,
            // names the art UI (067) uses
            WAS_ERROR_CANCELED = 1,
            WAS_ERROR_STORAGE_FULL = 2,
            // The name the lifestyle widget (138) uses.
            APP_MANAGER_ERROR_ALREADY_INSTALLED = 3,
        }

        /// <summary>The store service's state for a debug screen: settings appstore.debug.&lt;Name&gt;=...</summary>
        public class DebugInfo
        {
            static string Get(string name) => Host.Setting("appstore.debug." + name, "");

            public string AppsDBStatus => Get("AppsDBStatus");
            public string CategoryType => Get("CategoryType");
            public string ChipInfo => Get("ChipInfo");
            public string Country => Get("Country");
            public string Duid => Get("Duid");
            public string FirmwareVer => Get("FirmwareVer");
            public string HubsiteStatus => Get("HubsiteStatus");
            public string Lineup => Get("Lineup");
            public string LocalSet => Get("LocalSet");
            public string LocalTime => Get("LocalTime");
            public string Mac => Get("Mac");
            public string ModelId => Get("ModelId");
            public string ProductType => Get("ProductType");
            public string ServerType => Get("ServerType");
            public string SyncStatus => Get("SyncStatus");
            public string WebAppLaunchFail => Get("WebAppLaunchFail");
        }

        /// <summary>The store service's debug info; it fails when the settings give none (appstore.debug=false or no appstore.debug.* key).</summary>
        public DebugInfo GetDebugInfo()
        {
            bool any;
            lock (Host.Settings)
            {
                any = Host.Settings.Keys.Any(k => k.StartsWith("appstore.debug."));
            }
            if (!any || Host.Setting("appstore.debug") == "false")
            {
                throw new DownLoadableAppException("The store service gives no debug info");
            }
            return new DebugInfo();
        }

        public enum SyncResult
        {
            Running,
            Success,
            FailureRetry,
            FailureNeedDeleteAll,
        }

        public class SyncResultEventArgs : EventArgs
        {
            public string StoreId { get; set; }
            public SyncResult Result { get; set; }
            public int Progress { get; set; }
        }

        public class MgrListEventArgs : EventArgs
        {
            public List<DownloadableApp> AppsList { get; set; } = new List<DownloadableApp>();
        }

        public event EventHandler<SyncResultEventArgs> SyncResultNotify;
        public event EventHandler<MgrListEventArgs> SyncListNotify;

        /// <summary>Asks the store to bring the installed apps in step; the stand-in has none to sync (printed).</summary>
        public void AppSync(IntPtr userData)
        {
            Host.Print("appstore", "sync");
        }

        public enum AppStatus
        {
            Unknown = 0,
            Found = 1,
            Retry = 2,
            Detail = 3,
            Purchase = 4,
        }

        public delegate void RequestStoreidHandler(string storeId, AppStatus appStatus, string eTag, IntPtr userData);

        /// <summary>The store id of the app with runtitle (setting runtitle.&lt;runtitle&gt;=storeId), told on the main loop.</summary>
        public void RequestStoreidByRuntitle(string runtitle, string eTag, RequestStoreidHandler handler, IntPtr userData)
        {
            string storeId = Host.Setting("runtitle." + runtitle);
            Host.Loop.Post(() => handler?.Invoke(storeId, storeId != null ? AppStatus.Found : AppStatus.Unknown, eTag, userData));
        }

        public delegate void InstallEventHandler(string storeId, CallBackEventType type, int progress, ErrorCodeEnum errorcode, IntPtr userData);

        public void Install(InstallControl control, InstallEventHandler handler)
        {
            string storeId = control?.StoreId ?? "";
            Host.Print("appstore", "install " + storeId);
            Host.Loop.Post(() => handler?.Invoke(storeId, CallBackEventType.STATUS_INSTALL_FAILED, 0, ErrorCodeEnum.WAS_ERROR_NOT_PURCHASED, IntPtr.Zero));
        }

        public void Uninstall(InstallControl control, InstallEventHandler handler)
        {
            Host.Print("appstore", "uninstall " + (control?.StoreId ?? ""));
        }

        /// <summary>An install asked for with an app control (extra data "id" = the store id): as Install, refused as unpaid.</summary>
        public void InstallApp(Tizen.Applications.AppControl control, InstallEventHandler handler, IntPtr userData)
        {
            string storeId = "";
            if (control != null && control.ExtraData.TryGet("id", out string id))
            {
                storeId = id;
            }
            Host.Print("appstore", "install " + storeId);
            Host.Loop.Post(() => handler?.Invoke(storeId, CallBackEventType.STATUS_INSTALL_FAILED, 0, ErrorCodeEnum.WAS_ERROR_NOT_PURCHASED, userData));
        }

        /// <summary>Watching an install: no install runs here, so nothing is ever told.</summary>
        public void MonitorInstall(InstallControl control, InstallEventHandler handler)
        {
        }

        public void CancelMonitorInstall(InstallControl control)
        {
        }

        /// <summary>Cancels a download (printed); no download runs here, so the handler is never told.</summary>
        public void CancelDownload(InstallControl control, InstallEventHandler handler)
        {
            Host.Print("appstore", "cancel " + (control?.StoreId ?? ""));
        }
    }
}
