/// @ingroup COMPONENT
/// @{
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Component Setting Networksettings Static variables and methods
    /// </summary>
    static public class Globals
    {
        /// <summary>
        /// Must stay above the path fields, because static initializers run in textual order and
        /// the BASE_PATH getter reads PACKAGE_ID while SHARED_LIB_PATH is being initialized.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.networksettings";
        /// <summary>
        /// Resolved once, at type initialization, through the BASE_PATH getter; it ends in a slash
        /// so Factory can append a DLL file name directly.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_SHARED_LIB_PATH = RESOURCE_BASE_PATH + "/shared/res/";

        public static readonly string RESOURCE_LOGIC_DLL = "ResourceSettingnetworksettings.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceSettingnetworksettings.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSettingnetworksettings.resources.dll";
        /// <summary>
        /// Static initializers run in textual order, so this null assignment runs after the one for
        /// SHARED_LIB_PATH and clears the value cached then; the next BASE_PATH read queries the
        /// package manager again.
        /// </summary>
        private static string basePath = null;
        private static string resourceBasePath = null;

        /// <summary>
        /// Getter for absolute path of Network package
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                // A null path from the package manager is not cached, so each later read repeats
                // the lookup.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[CobaNS][" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        public static string RESOURCE_BASE_PATH
        {
            get
            {
                if (resourceBasePath == null)
                {
                    // The resource package is found by appending ".res" to the main package ID.
                    string RESOURCE_PACKAGE_ID = PACKAGE_ID + ".res";
                    resourceBasePath = PackageManagerAgent.GetInstance().Path(RESOURCE_PACKAGE_ID);
                    FSLogger.Debug("[CobaNS][" + RESOURCE_PACKAGE_ID + "] Resource Base Path : [" + resourceBasePath + "]");
                }
                return resourceBasePath;
            }
        }
    };
}
/// @}
