/*
 * Helper checks for the AOT manager: reading package and application metadata through
 * Tizen.Applications, mapping image and resource file names, measuring free space in KB, finding
 * an app's process ID and matching substring filters. Several lookups log an ArgumentException
 * from the platform and return a default value instead (false, 0 or -1).
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen;

namespace HybridAOTManager
{
    internal static class Utils
    {
        // Check Dynamic App - appID
        internal static bool CheckDynamicAppByAppID(string appId)
        {
            // An app counts as dynamic only if its metadata has the prefer_dotnet_aot key with
            // exactly the value "dynamic"; any other value, or no such key, gives false. info is
            // disposed on both return paths.
            bool isDynamic = false;
            Tizen.Applications.ApplicationInfo info = new Tizen.Applications.ApplicationInfo(appId);

            if (info != null)
            {
                foreach (KeyValuePair<string, string> data in info.Metadata)
                {
                    if (data.Key == "http://tizen.org/metadata/prefer_dotnet_aot")
                    {
                        Log.Info(ComData.LogTag, "Metadata - Key : " + data.Key + " Value : " + data.Value);
                        if (data.Value == "dynamic")
                        {
                            info.Dispose();
                            Log.Info(ComData.LogTag, "CheckDynamicAppByAppID : TRUE - " + appId);
                            return true;
                        }
                    }
                }
                info.Dispose();
            }
            else
            {
                Log.Info(ComData.LogTag, "CheckDynamicAppByAppID - Can't find Appinfo with AppID : " + appId);
                throw new ArgumentException("appId is not valid!");
            }
            Log.Info(ComData.LogTag, "CheckDynamicAppByAppID : FALSE - " + appId);
            return isDynamic;
        }

        // Check Dynamic App - PkgID
        internal static bool CheckDynamicAppByPkgID(string pkgId)
        {
            try
            {
                // Returns true at the first application in the package that is dynamic. An
                // ArgumentException from GetPackage or from CheckDynamicAppByAppID is logged and
                // yields false.
                Tizen.Applications.Package pkg = Tizen.Applications.PackageManager.GetPackage(pkgId);
                if (pkg != null)
                {
                    foreach (Tizen.Applications.ApplicationInfo appInfo in pkg.GetApplications())
                    {
                        if (CheckDynamicAppByAppID(appInfo.ApplicationId))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    Log.Info(ComData.LogTag, "CheckDynamicAppByPkgID - Can't find package with pkgid : " + pkgId);
                }
            }
            catch (ArgumentException e)
            {
                Tizen.Log.Error(ComData.LogTag, "Wrong PkgID\n" + e.ToString());
            }
            return false;
        }

        // If the path is ni file, remove it.
        internal static string RemoveStringNiInPath(string path)
        {
            // Everything from the last ".ni." is replaced by ".dll", so "/x/a.ni.dll" and
            // "/x/a.ni.exe" both become "/x/a.dll"; other paths come back unchanged.
            if (IsNIFile(path))
            {
                int idx = path.LastIndexOf(".ni.");
                path = path.Substring(0, idx);
                path = path.Insert(idx, ".dll");
            }
            return path;
        }

        // Check if it is NI file
        internal static bool IsNIFile(string path)
        {
            return (path.EndsWith(".ni.dll", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".ni.exe", StringComparison.OrdinalIgnoreCase));
        }

        // Check if it is Resources dll file
        internal static bool IsResXFile(string path)
        {
            if (path != null)
            {
                // Only names ending exactly in ".resources.dll" or ".resources.ni.dll"
                // (case-sensitive) that also lie under one of ComData.LanguageDirs match, e.g.
                // "/app/bin/ko-KR/X.resources.dll". A resources DLL outside those folders returns
                // false.
                if (path.EndsWith(".resources.dll") || path.EndsWith(".resources.ni.dll"))
                {
                    foreach (string locCode in ComData.LanguageDirs)
                    {
                        if (path.Contains(locCode))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // Check PkgID
        internal static bool IsPackageIdValid(string pkgId)
        {
            if (String.IsNullOrWhiteSpace(pkgId))
            {
                Log.Error(ComData.LogTag, "pkgID is null or empty");
                return false;
            }

            // Validity here means only that GetPackage returned without throwing
            // ArgumentException.
            try
            {
                Tizen.Applications.Package pkg = Tizen.Applications.PackageManager.GetPackage(pkgId);
                return true;
            }
            catch (ArgumentException e)
            {
                Log.Error(ComData.LogTag, e.ToString());
                return false;
            }
        }

        // Check Flash Space of target path
        internal static long GetAvailableSpaceforPath(string path)
        {
            // Returns KB for comparison with ComData.MinimumFlashSize: 209715200 free bytes gives
            // 204800 KB. On ArgumentException it returns 0, which fails the space test in
            // AOTManager, so no image is built.
            long availableMemoryInByte = 0;
            try
            {
                DriveInfo drive = new DriveInfo(path);
                availableMemoryInByte = drive.AvailableFreeSpace;
            }
            catch (ArgumentException e)
            {
                Log.Error(ComData.LogTag, "Fail to get available Memory\n" + e.Message);
            }

            return availableMemoryInByte / 1024;
        }

        // Get PID of target Application
        internal static int GetPidOfApp(string pkgID)
        {
            // -1 means no process ID was found. The running context is disposed in finally whether
            // or not the lookup succeeded.
            int pid = -1;
            Tizen.Applications.ApplicationRunningContext appContext = null;
            try
            {
                appContext = new Tizen.Applications.ApplicationRunningContext(pkgID);
                pid = appContext.ProcessId;
            }
            catch (ArgumentException e)
            {
                Log.Error(ComData.LogTag, "Wrong package ID \n" + e.Message);
            }
            finally
            {
                if (appContext != null)
                {
                    appContext.Dispose();
                }
            }

            return pid;
        }

        // Filter
        internal static bool CheckFilter(string str, string[] filters)
        {
            // Case-sensitive substring match that returns true at the first filter found in str
            // and false for an empty filter array.
            foreach (string filter in filters)
            {
                if (str.Contains(filter))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
