/*
 * Holds this component's package id and resource file names, and resolves the package's install
 * directory lazily through BASE_PATH.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.dhcategory";
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }
        /// <summary>
        /// Initializers run in textual order, so PACKAGE_ID is already set here, but basePath's
        /// initializer below then resets it to null and the next BASE_PATH read queries the package
        /// manager again.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceDHCategory.dll"; //resource logic dll
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceDHCategory.dll"; //text resource dll
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceDHCategory.resources.dll"; //text resource dll

        private static string basePath = null;
    }
}
