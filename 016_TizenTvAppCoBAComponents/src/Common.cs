/*
 * Holds package-wide paths and resource file names, plus the feature keys that the camera
 * component reads. BASE_PATH asks the package manager for the package root on its first successful
 * read and caches it. SHARED_LIB_PATH is built from BASE_PATH once, when the class is initialized.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// @brief This class have global values, which are used by this package.
    /// </summary>
    public static class Globals
    {
        // Base code
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.mviotcamera";
        public static string BASE_PATH
        {
            get
            {
                // A failed lookup returns empty without caching anything, so the next read asks
                // the package manager again.
                if (basePath == null)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg == null || string.IsNullOrEmpty(pkg.RootPath))
                    {
                        FSLogger.Info("Fail to get RootPath.");
                        return string.Empty;
                    }
                    else
                    {
                        basePath = pkg.RootPath;
                        FSLogger.Info($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                    }
                }
                return basePath;
            }
        }
        /// <summary>
        /// This is evaluated once, at type initialization. If the root lookup fails at that moment,
        /// the value stays "/shared/res/" with no root prefix.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceMVIotCamera.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceMVIotCamera.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceMVIotCamera.resources.dll";
        /// <summary>
        /// Static initializers run in textual order, so this one runs after SHARED_LIB_PATH's and
        /// resets any root cached during it back to null.
        /// </summary>
        private static string basePath = null;
    }

    public static class Configs
    {
        public static readonly string FMS_MULTIVIEW_CAM_SUPPORT = "com.quavilor/featureconf/multiview.iot_cam";
        public static readonly string FMS_MULTIVIEW_CASTING_SUPPORT = "com.quavilor/featureconf/multiview.mobile_casting";
    }
}
