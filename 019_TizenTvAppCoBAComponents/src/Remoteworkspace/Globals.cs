/*
 * Holds the package id and the resource assembly file names, and resolves the package's install
 * path through the package manager when it is needed.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Remoteworkspace
{
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.remoteworkspace";
        /// <summary>
        /// This is computed during static initialization, so the first use of Globals already calls
        /// the package manager lookup.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceRemoteworkspace.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceRemoteworkspace.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceRemoteworkspace.resources.dll";

        private static string basePath = null;

        public static string BASE_PATH
        {
            get
            {
                // The path is queried and logged whenever basePath is still null.
                if (basePath == null) {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }
    }
}
