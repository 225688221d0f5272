/*
 * Holds package names and the install path. BASE_PATH resolves the package root once, on first
 * read, and then returns the cached value.
 */
using System;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public static class Globals
    {
        private static string basePath = null;
        public static string BASE_PATH {
            get {
                // A null RootPath from the package lookup also leads to DEFAULT_PATH, as an
                // exception does.
                if (basePath == null) {
                    try {
                        basePath = Tizen.Applications.PackageManager. GetPackage (PACKAGE_ID)?.RootPath ?? DEFAULT_PATH;
                    } catch (Exception e) {
                        FSLogger.ErrorC ("[CBHome] get package info failed, use default path : %s1", e.Message);
                        basePath = DEFAULT_PATH;
                    }
                }
                return basePath;
            }
        }

        public static readonly string PACKAGE_ID = "com.quavilor.tv.ContentsBrowser";
        /// <summary>
        /// This is built during static initialization, which runs field initializers in textual
        /// order. PACKAGE_ID above must already be set when BASE_PATH is read here.
        /// </summary>
        public static readonly string SHARED_RES_PATH = BASE_PATH + "/shared/res/";
        private const string DEFAULT_PATH = "/opt/usr/apps/com.quavilor.tv.ContentsBrowser";
        public static readonly string PKG_NAME_SAFCOMMONPLUGIN = "com.quavilor.tv.SAFCommonPlugin";
    }
}
