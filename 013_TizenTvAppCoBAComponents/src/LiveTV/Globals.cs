/*
 * Looks up the live TV package's install path once and caches it. The shared resource folder and
 * the resource library file names are built from that path.
 */
using System.IO;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.livetv";

        /// <summary>
        /// basePath must stay declared before SHARED_LIB_PATH, because static fields initialize in
        /// text order and SHARED_LIB_PATH reads BASE_PATH while the type is being initialized.
        /// </summary>
        static string basePath = null;

        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = TV.Service.CoBA.Common.PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    TV.Service.CoBA.Common.FSLogger.Debug(string.Format("[{0}] Base Path : [{1}]", PACKAGE_ID, basePath));
                }
                return basePath;
            }
        }

        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceLiveTV.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceLiveTV.dll";

    }
}
