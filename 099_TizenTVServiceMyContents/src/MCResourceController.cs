/*
 * Resolves paths to resource folders. On its first call, GetMusicPlayerImagePath finds the install
 * root by cutting the entry assembly's folder just before the last "bin", then appends "res/". The
 * other two methods pass straight through to ResourceUtility.
 */
using System;
using System.IO;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.MyContents
{
    public static class MCResourceController
    {
        static string MYCONTENTS_INSTALL_PATH = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.mycontents/";
        /// <summary>
        /// Cleared after the first lookup even if that lookup failed. A folder with no "bin"
        /// therefore keeps the built-in default for the rest of the run.
        /// </summary>
        static bool isGetInstallPath = true;

        static void getInstallPath()
        {
            global::System.Reflection.Assembly assembly = global::System.Reflection.Assembly.GetEntryAssembly();
            String dir = Path.GetDirectoryName(assembly.Location);
            if (dir != null && !dir.Equals(""))
            {
                MCLogger.E("getInstallPath dir = " + dir);

                int start = dir.LastIndexOf("bin");
                if (start < 0)
                {
                    return;
                }

                // For example, a folder of /apps/x/bin gives /apps/x/, so the image path becomes
                // /apps/x/res/.
                string installPath = dir.Substring(0, start);
                MCLogger.E("getInstallPath installPath= " + installPath);
                MYCONTENTS_INSTALL_PATH = installPath;
            }
            else
            {
                MCLogger.E("dir is null");
            }
        }

        public static string GetMusicPlayerImagePath()
        {
            if (isGetInstallPath)
            {
                getInstallPath();
                isGetInstallPath = false;
            }
            string imagepath = MYCONTENTS_INSTALL_PATH + "res/";
            return imagepath;
        }

        public static string GetMyContentsResourcePath(string ResourcePath)
        {
            return ResourceUtility.GetResourcePath("com.quavilor.tv.mycontents", ResourcePath);
        }
        public static string GetCommonResourcePath(string Path)
        {
            return ResourceUtility.GetCommonResourcePath(Path);
        }
    }
}
