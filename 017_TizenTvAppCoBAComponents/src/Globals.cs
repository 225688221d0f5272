/*
 * Holds package-wide constants and resolves the package root path from the package manager. The
 * shared library path and the resource assembly names combine into the paths Factory loads.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.mvmobile";

        /// <summary>
        /// Static initializers run in textual order, so PACKAGE_ID must stay declared above this
        /// field, because computing it calls BASE_PATH. If the root path is not found here, this
        /// field becomes just "/shared/res/".
        /// </summary>
        public readonly static string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";

        public readonly static string RESOURCE_LOGIC_DLL = "ResourceMVMobile.dll";
        public readonly static string TEXT_RESOURCE_DLL = "TextResourceMVMobile.dll";
        public readonly static string TEXT_RESOURCE_LOCAL_DLL = "TextResourceMVMobile.resources.dll";

        private static string basePath = null;
        public static string BASE_PATH
        {
            // When the package or its root path is missing, the getter returns an empty string and
            // leaves the cache unset, so a later read queries the package manager again.
            get
            {
                // Caching base path
                if (null == basePath)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);

                    if (pkg == null || string.IsNullOrEmpty(pkg.RootPath))
                    {
                        FSLogger.Info("Fail to get RootPath.");
                        return string.Empty;
                    }

                    basePath = pkg.RootPath;

                    FSLogger.Info("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        public const string HOME_SIDEBAR_APPID = "com.quavilor.tv.home.sidebar";
        public const string MULTISCREEN_MODE_OFF = "off";
        public const string VCONF_MULTISCREEN_INFO = "memory/multiscreen/info";
    }
}
