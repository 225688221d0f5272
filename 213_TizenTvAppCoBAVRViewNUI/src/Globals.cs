/*
 * Provides the package id and package-relative paths, and looks up the install path lazily through
 * the package manager.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.vrview";

        public static string BASE_PATH
        {
            get
            {
                if (null == basePath)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    CommLogger.InfoC("[" + Globals.PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Set once at type load by reading BASE_PATH, which works because PACKAGE_ID is declared
        /// and set earlier. basePath's null initializer runs after this one, so the next BASE_PATH
        /// read queries again.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string TEXT_RESOURCE_DLL = "VirtualRemoteTextResources.dll";
        private static string basePath = null;
    }
}
