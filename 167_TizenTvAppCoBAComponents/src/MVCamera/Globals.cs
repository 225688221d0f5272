/*
 * Resolves and caches install paths for two packages by looking them up through the package
 * manager the first time each path is read. BASE_PATH and APP_ICON_PATH fill their backing fields
 * only after a successful lookup. A missing package therefore yields an empty string and is looked
 * up again on the next read. SHARED_LIB_PATH is built from BASE_PATH once, during static
 * initialization.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MVCamera
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.mviotcamera";
        public static readonly string MULTISCREEN_PACKAGE_ID = "com.quavilor.tv.multiscreen";
        /// <summary>
        /// Null marks a cache miss, so the field keeps its value only once a lookup has succeeded.
        /// </summary>
        private static string basePath = null;
        private static string iconPath = null;

        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null)
                    {
                        FSLogger.Error("pkg is null. " + PACKAGE_ID);
                        // Returning without assigning basePath leaves the cache empty, so a later
                        // read repeats the lookup.
                        return string.Empty;
                    }

                    basePath = pkg.RootPath;

                    FSLogger.Info("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// Evaluated once when the class initializes. If the package is absent at that moment, this
        /// stays "/shared/res/" even after BASE_PATH later resolves.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";

        public static readonly string RESOURCE_LOGIC_DLL = "ResourceMVIotCamera.dll";

        public static string APP_ICON_PATH
        {
            get
            {
                if (iconPath == null)
                {
                    Package pkg = PackageManager.GetPackage(MULTISCREEN_PACKAGE_ID);
                    if (pkg == null)
                    {
                        FSLogger.Error("pkg is null. " + PACKAGE_ID);
                        return string.Empty;
                    }

                    iconPath = pkg.RootPath + "/res/App icon Sample/";

                    FSLogger.Info("[" + MULTISCREEN_PACKAGE_ID + "] Resource Base Path : [" + iconPath + "]");
                }

                return iconPath;
            }
        }
    }
}
