// Stand-in for the TV's app store service (Tizen.TV.DownloadableApplications): the downloaded apps
// are read from the run's settings by store id:
//   store.<storeId>.appid=<appId>   store.<storeId>.title=...   store.<storeId>.type=...
//   store.<storeId>.usb=true   store.<storeId>.locked=true   store.<storeId>.need_uninstall=true
//   store.<storeId>.icondir=<dir/>   store.<storeId>.iconpath=<file>
// An install request prints `appstore: install <storeId>` and is refused as unpaid (the handler
// gets STATUS_INSTALL_FAILED on the main loop); an uninstall prints `appstore: uninstall <storeId>`.
using System;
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
        public string Title => Get("title", "");
        public string Type => Get("type", "");
        public bool IsUSBApp => Get("usb", "false") == "true";
        public bool IsLocked => Get("locked", "false") == "true";
        public bool IsNeedUninstall => Get("need_uninstall", "false") == "true";
        public string FirstscreenIconDir => Get("icondir");
        public string FirstscreenIconPath => Get("iconpath");
    }

    public class AppDB
    {
        /// <summary>The installed app of the store id; null when the store has none.</summary>
        public DownloadableApp GetDownloadableApp(string storeId)
        {
            if (string.IsNullOrEmpty(storeId) || Host.Setting("store." + storeId + ".appid") == null)
            {
                return null;
            }
            return new DownloadableApp(storeId);
        }

        public string GetAppId(string storeId)
        {
            return string.IsNullOrEmpty(storeId) ? null : Host.Setting("store." + storeId + ".appid");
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
        }

        public enum ErrorCodeEnum
        {
            WAS_ERROR_NONE = 0,
            WAS_ERROR_NOT_PURCHASED = -1,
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
    }
}
