/*
 * Holds shared constants and lazily resolved package paths for the multiview mobile component,
 * plus a config check for graphic zoom. Globals finds install roots through PackageManager and
 * caches them in private static fields. CommonConfig reads an integer setting as a flag, and
 * Config holds the screen mirroring app IDs used when UI data is built.
 */
using System.IO;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.MVMobile
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.mvmobile";
        public static readonly string MULTISCREEN_PACKAGE_ID = "com.quavilor.tv.multiscreen";
        public static readonly string CSFS_PACKAGE_ID = "com.quavilor.tv.csfs";

        public static readonly string ALERT_SYSPOPUP_APPID = "org.tizen.alert-syspopup";

        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);
                    // When the package is not found, an empty string is returned and nothing is
                    // cached, so the next read tries the lookup again.
                    if (pkg == null)
                    {
                        return string.Empty;
                    }
                    basePath = pkg.RootPath;
                    FSLogger.Info("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// This is evaluated once during static initialization, so if the package is missing at
        /// that moment it stays "/shared/res/" for the life of the process. Static initializers run
        /// in textual order, so basePath's own "= null" runs after this line. That clears the value
        /// cached here, and the next BASE_PATH read looks the package up again.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";

        public static readonly string RESOURCE_LOGIC_DLL = "ResourceMVMobile.dll";

        public static string APP_ICON_PATH
        {
            get
            {
                if (iconPath == null)
                {
                    Package pkg = PackageManager.GetPackage(MULTISCREEN_PACKAGE_ID);
                    if (pkg == null)
                    {
                        return string.Empty;
                    }
                    // Uses the multiscreen package's root, not PACKAGE_ID's, and follows the same
                    // rule as BASE_PATH of caching only on success.
                    iconPath = pkg.RootPath + "/res/App icon Sample/";
                    FSLogger.Info("[" + MULTISCREEN_PACKAGE_ID + "] Resource Base Path : [" + iconPath + "]");
                }
                return iconPath;
            }
        }

        public static readonly string INSTANCE_ID_MOBILE = "Mobile";
        public static readonly string INSTANCE_ID_PC = "PC";

        private static string basePath = null;
        private static string iconPath = null;
    }

    public static class CommonConfig
    {
        public static bool IsGraphicZoomEnabled()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IsGraphicZoom, out int isEnable);
            FSLogger.Error("[MVP] IsGraphicZoomEnabled isEnable:" + string.Format($"{isEnable}"));
            // Any nonzero config value counts as enabled, and only 0 means disabled.
            return isEnable != 0;
        }
    }

    internal class Config
    {
        public const string SCREEN_MIRRORING_APPID = "org.tizen.ScreenMirroring-app-tv";
        public const string SCREEN_MIRRORING_DEMON_APPID = "org.tizen.ScreenMirroring-daemon";
    }
}
