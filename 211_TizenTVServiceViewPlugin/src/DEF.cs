/*
 * Holds constants and paths for the hotel home view plugin: an app identifier, a shared data
 * directory and image file names. SHARED_LIB_PATH is built once during static initialization from
 * the installed package's root path, found through the platform package manager. basePath is
 * declared above SHARED_LIB_PATH, so it is set to empty before the getter runs; in the reverse
 * order it would be reset after the lookup. If the lookup fails, the error is logged and
 * SHARED_LIB_PATH becomes just "/shared/res".
 */
using System;
using System.IO;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.Service.ViewPlugin
{
    public class DEF
    {
        private static string basePath = string.Empty;

        public const string HOTEL_HOME_APP = "i0xI7jUvCY";
		private static readonly string SHARED_DIRECTORY = "/opt/usr/home/owner/share/com.quavilor.ep.hotelfs/data/";
		public static readonly string HOME_APP_DATA_DIRECTORY = SHARED_DIRECTORY + "hotel/";
		
		public static readonly string APPPREVIEW_BANNER_BG = "apppreview_banner_bg.png";
		public static readonly string INFO_BTN_F = "info_btn_f.png";
		public static readonly string INFO_BTN_N = "info_btn_n.png";

        private static string BASE_PATH
        {
            get
            {
                // The getter repeats the lookup on every call while basePath is empty, but the
                // only caller is the static initializer below.
                if (string.IsNullOrEmpty(basePath))
                {
                    try
                    {
                        Tizen.Applications.Package package = Tizen.Applications.PackageManager.GetPackage("com.quavilor.ep.hotelfs");
                        if (null != package)
                        {
                            basePath = package.RootPath;
                        }
                        FSLogger.Debug("[com.quavilor.ep.hotelfs] Base Path : [" + basePath + "]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(string.Format("Couldn't initialize {0} views: {1}", "com.quavilor.ep.hotelfs", e));
                    }
                }
                return basePath;
            }
        }

        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res";
    }
}
