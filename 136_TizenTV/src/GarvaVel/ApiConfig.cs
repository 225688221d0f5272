/*
 * Supplies one lazily built, process-wide ApiConfig that carries the entry assembly's name, this
 * library's name, fixed version and date strings, and a log tag. Details joins the first four into
 * one label.
 */
using System.Reflection;

namespace Tizen.TV.GarvaVel
{
    internal class ApiConfig
    {
        private static readonly System.Lazy<ApiConfig> instance = new System.Lazy<ApiConfig>(() => new ApiConfig());

        public static ApiConfig Instance
        {
            get { return instance.Value; }
        }

        readonly string dllName;
        readonly string appName;
        readonly string version = "0";
        readonly string date = "230508";
        public string LogTag = "ST_CSAPI";

        public string Details
        {
            // Example: with app "TvApp" and library "Tizen.TV.GarvaVel", this gives
            // "230508-0-TvApp-Tizen.TV.GarvaVel.dll". A null name appears as an empty
            // segment.
            get { return date + "-" + version + "-" + appName + "-" + dllName + ".dll"; }
        }

        public string AppName
        {
            get { return appName; }
        }

        public string DllName
        {
            get { return dllName; }
        }

        public ApiConfig()
        {
            // GetEntryAssembly can return null, for example when the process was not started from
            // a managed executable. The ?. chain then stores null instead of throwing.
            appName = Assembly.GetEntryAssembly()?.GetName()?.Name;
            dllName = Assembly.GetExecutingAssembly()?.GetName()?.Name;
        }
    }
}
