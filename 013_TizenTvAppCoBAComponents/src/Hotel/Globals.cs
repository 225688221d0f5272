/*
 * Holds fixed names and paths for the hotel package and resolves its install root lazily from the
 * package manager.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.ep.coba.hotel";
        private static string basePath = string.Empty;

        /// <summary>
        /// Caches the package root once a lookup succeeds. While the cache is empty or null, each
        /// read queries PackageManager again, and a failed lookup returns the empty or null value.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (string.IsNullOrWhiteSpace(basePath))
                {
                    // This is a fast approach to get the package root of current app.
                    try
                    {
                        Package package = PackageManager.GetPackage(PACKAGE_ID);
                        basePath = package?.RootPath;

                        FSLogger.Debug($"[{Application.Current.ApplicationInfo.ApplicationId}] Base Path : [{basePath}]");
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error("Failed to get package details for " + Application.Current.ApplicationInfo.ApplicationId + ". Exception: " + ex.StackTrace);
                    }
                }

                return basePath;
            }
        }

        /// <summary>
        /// Evaluated once at type initialization, after PACKAGE_ID and basePath, because static
        /// fields initialize in text order; later reads of BASE_PATH do not change it.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHotel.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHotel.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHotel.resources.dll";
        public static readonly string WIDGET_DLL = "HotelWidget.dll";
    }
}
