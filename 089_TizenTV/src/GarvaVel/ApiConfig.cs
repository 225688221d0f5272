/*
 * Holds process-wide identity strings: the entry assembly's name, this library's assembly name,
 * and a fixed version and build code. Details joins them with hyphens and adds ".dll". Instance
 * builds the single shared copy lazily on first read.
 */
using System.Reflection;

namespace Tizen.TV.GarvaVel
{
    internal class ApiConfig
    {
        private readonly string dllName;
        private readonly string appName;
        public string Details => $"{date}-{version}-{appName}-{dllName}.dll";
        public string AppName => appName;
        public string DllName => dllName;
        private readonly string version = "1";
        private readonly string date = "230607";

        public string LogTag = "ST_CSAPI";
        public ApiConfig()
        {
            appName = Assembly.GetEntryAssembly()?.GetName()?.Name;
            dllName = Assembly.GetExecutingAssembly()?.GetName()?.Name;
        }

        private static readonly global::System.Lazy<ApiConfig> instance = new global::System.Lazy<ApiConfig>(()=>{ return new ApiConfig();});
        public static ApiConfig Instance => instance.Value;
    }
}
