using System;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace Tizen.TV.Service.ContentSharing
{
    /// <summary>
    /// The content sharing framework (CoSS): its content provider plug-ins and what it keeps for
    /// them. The providers' data and caches live in the CoSS package's data folder,
    /// &lt;package root&gt;/data/coss/.
    /// </summary>
    public static class CoSS
    {
        public static readonly string VERSION = "1.0";
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coss";

        /// <summary>
        /// Loads the content providers of the installed provider packages (ContentResolver does
        /// this on first use too).
        /// </summary>
        public static void Initialize()
        {
            FSLogger.Info();
            ContentResolver.LoadContentProviders();
        }

        /// <summary>
        /// Wipes what the framework keeps: every provider's data and cache (after a factory reset).
        /// </summary>
        public static void Reset()
        {
            FSLogger.Info($"Remove [{DataPath}]");
            try
            {
                if (Directory.Exists(DataPath))
                {
                    Directory.Delete(DataPath, true);
                }
                ProviderHelper.CacheHelper.Clear();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        internal static string DataPath
        {
            get
            {
                string root;
                try
                {
                    root = PackageManager.GetPackage(PACKAGE_ID).RootPath;
                }
                catch (Exception e)
                {
                    FSLogger.Error($"{PACKAGE_ID}: {e.Message}");
                    root = "/opt/usr/home/owner/apps_rw/" + PACKAGE_ID;
                }
                return Path.Combine(root, "data", "coss");
            }
        }
    }
}
