using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// The apps component package and the resource libraries the factory loads from its shared/res.
    /// </summary>
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.apps";
        private static string basePath = null;

        /// <summary>The package root; cached once found, "" (and looked up again) while the package is missing.</summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null || string.IsNullOrEmpty(pkg.RootPath))
                    {
                        FSLogger.Info("Fail to get RootPath.");
                        return string.Empty;
                    }
                    basePath = pkg.RootPath;
                }
                return basePath;
            }
        }

        public static string SHARED_LIB_PATH => BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceApps.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceApps.dll";
    }
}
