/*
 * Holds the remote guide's package identifiers and resource paths. The base path is looked up from
 * the package manager on first access and cached, and the shared resource path is built from it
 * when the class is statically initialized.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.RGuide
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.remoteguide";
        public static readonly string APP_PACKAGE_ID = "com.quavilor.tv.remoteguide";

        static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // If the package manager returns null, nothing is cached, and the next access
                // queries again.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("REMOTEGUIDE: [" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// This initializer calls the BASE_PATH getter during static initialization. basePath is
        /// declared earlier, so its null initializer has already run and cannot overwrite the
        /// cached path.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";

        // Resource
        public static readonly string TEXT_RESOURCE_DLL = "ResourceRGuideText.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "ResourceRGuideText.resources.dll";
    }
}
