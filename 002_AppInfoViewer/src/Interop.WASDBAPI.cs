using System.Runtime.InteropServices;

namespace AppInfoViewer
{
    static partial class Interop
    {
        /// <summary>The web app service's database: its config values by name.</summary>
        internal static class WASDBAPI
        {
            [DllImport("libwas-db-api.so.0", EntryPoint = "WASInnerGetConfigInfo")]
            internal static extern int WASInnerGetConfigInfo(string key, out string value);
        }
    }
}
