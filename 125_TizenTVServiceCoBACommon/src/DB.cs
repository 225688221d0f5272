/*
 * Resolves the package's data, shared-trusted, root and resource directories into static fields
 * once per process, and creates the data directory if it is missing. Initialize must run before
 * PATH_DATA or PATH_SHARED_TRUSTED are read, because their getters throw while the paths are
 * unset. PATH_ROOT and PATH_RES stay null until then.
 */
using System;
using System.IO;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common{


    public sealed class DB

    {
        /// <summary>
        /// Set before any work in Initialize, so later calls return at once even if the first one
        /// failed partway.
        /// </summary>
        private static bool flag = false;


        /// <summary>
        /// Caching pkg app data directory
        /// </summary>
        public static string PACKAGE_NAME = "Please invoke the Initialize function";

        public static string PATH_ROOT = null;
        public static string PATH_RES = null;

        private static string _PATH_DATA = null;
        public static string PATH_DATA
        {
            get
            {
                if (_PATH_DATA == null)
                {
                    throw new Exception("Please call DB.Initialize  function");
                }
                return _PATH_DATA;
            }
        }


        private static string _PATH_SHARED_TRUSTED = null;
        public static string PATH_SHARED_TRUSTED
        {
            get
            {
                if (_PATH_SHARED_TRUSTED == null)
                {
                    throw new Exception("Please call DB.Initialize  function");
                }
                return _PATH_SHARED_TRUSTED;
            }
        }

        public static void Initialize(string packageName, Tizen.Applications.DirectoryInfo info = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // Only the first call's packageName and info take effect, and later arguments are
            // ignored.
            if(flag)
                return;
            flag = true;

            PACKAGE_NAME = packageName;
            FSLogger.DebugC("!!");
            try
            {
                if ( info != null ){
                    _PATH_DATA = info.Data;
                    _PATH_SHARED_TRUSTED = info.SharedTrusted;
                }else{
                    // Without directory info the paths come from the package name; for example
                    // "pkg" gives "/home/owner/apps_rw/pkg/data/".
                    _PATH_DATA = "/home/owner/apps_rw/" + packageName + "/data/";
                    _PATH_SHARED_TRUSTED = "/home/owner/apps_rw/" + packageName + "/shared/trusted/";

                }

                // The AUL_ROOT_PATH environment variable takes precedence over the package lookup,
                // and either way one slash is appended, so PATH_RES becomes the root plus "res/".
                PATH_ROOT = Environment.GetEnvironmentVariable("AUL_ROOT_PATH");

                if( string.IsNullOrEmpty( PATH_ROOT )){
                    FSLogger.Debug(".");
                    Package package = PackageManager.GetPackage(PACKAGE_NAME);
                    PATH_ROOT = package.RootPath + "/";
                }else{
                    PATH_ROOT += "/";
                }

                PATH_RES = PATH_ROOT + "res/";
                FSLogger.DebugC("Initialize ROOT: %s1", PATH_ROOT);
                FSLogger.DebugC("Initialize DATA: %s1", PATH_DATA);
                FSLogger.DebugC("Initialize SHARED TRUSTED: %s1", PATH_SHARED_TRUSTED);
                // Reading PATH_DATA is valid here because _PATH_DATA was assigned above; any
                // failure in this try is only logged, so fields not yet assigned keep their null
                // values.
                global::System.IO.DirectoryInfo directoryInfo = new global::System.IO.DirectoryInfo(PATH_DATA);
                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }

            }catch(Exception e){
                FSLogger.Exception(e);
            }

        }
    }
}
