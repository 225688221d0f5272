/*
 * Holds package-wide names and paths and derives the package root from PackageManager on first
 * use.
 */
using System;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public static class Globals
    {
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // Only a successful lookup is cached. On failure String.Empty is returned and the
                // next access tries again.
                if (basePath == null)
                {
                    var pinfo = PackageManager.GetPackage(PACKAGE_ID);
                    if (pinfo == null || String.IsNullOrEmpty(pinfo.RootPath))
                    {
                        FSLogger.Info($"Fail to get RootPath.");
                        return String.Empty;
                    }

                    basePath = pinfo.RootPath;
                    FSLogger.Info($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }


        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.mvcontents";
        /// <summary>
        /// Static fields initialize in textual order, so PACKAGE_ID is set before this calls
        /// BASE_PATH. The value is fixed once: a root R gives R/shared/res/, and a failed lookup
        /// gives /shared/res/.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/" + "shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceMVContents.dll";
    }
}
