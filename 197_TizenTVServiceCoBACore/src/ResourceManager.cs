/*
 * Holds one package's shared resource directory as a static path. SetPath asks PackageManagerAgent
 * for the package's install path and appends /shared/res/. Path returns the stored value, logging
 * an error when it is empty, so SetPath has to run first.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceManager : Singleton<ResourceManager>
    {
        /// <summary>
        /// Static, so the value set through the singleton is shared process-wide.
        /// </summary>
        private static string BASE_PATH = "";

        private static readonly string RES_PKG_FILENAME = ".resourcePackageName";

        private ResourceManager()
        {
        }

        public void SetPath(string packageName)
        {
            using (var logTime = new CheckTime("SetResourePkgPath " + packageName))
            {
                string path = null;

                try
                {
                    bool disabled_app = false;
                    path = PackageManagerAgent.GetInstance().Path(packageName, ref disabled_app) + "/shared/res/";
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("[Resource] %s1 isn NOT installed. : %s2", packageName, e.Message);
                }

                // Assigned even when the lookup threw, so a failed SetPath replaces any earlier
                // path with null.
                BASE_PATH = path;
            }
        }

        public string Path()
        {
            using (var logTime = new CheckTime("GetResourcePkgPath " + BASE_PATH))
            {
                if (string.IsNullOrEmpty(BASE_PATH))
                {
                    FSLogger.ErrorC("Resource path is not set");
                }
                return BASE_PATH;
            }
        }
    }
}
