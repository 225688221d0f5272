/*
 * Path constants for the screen-ratio setting package. BASE_PATH is looked up from
 * PackageManagerAgent on first read and then cached.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.setting.screenratio";
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // A null result is not cached, so the lookup repeats on the next read.
                if(basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Info("[Screen Ratio] [Screen Ratio] [" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Built once during static initialization. Static initializers run in text order, so
        /// PACKAGE_ID is already set when BASE_PATH is read here. Factory appends the DLL names to
        /// this path.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceSettingScreenRatio.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceSettingScreenRatio.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSettingScreenRatio.resources.dll";
    }
}
