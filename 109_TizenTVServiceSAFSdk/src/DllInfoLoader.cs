/*
 * Builds the lookup from plugin module name to plugin description that the factory uses to load
 * assemblies. The singleton's constructor runs on first access to Instance and fills two tables: a
 * fixed set of built-in descriptions, then descriptions that ScanPlugInInfo gathers from installed
 * apps' metadata. Each scanned entry has its library path rebuilt under the owning app's shared
 * folder, and the entry is dropped if the result escapes that folder. Lookups try scanned entries
 * before the built-in table, so an installed app can replace a built-in module by declaring the
 * same module name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using System.IO;

namespace Tizen.TV.Service.SAFSdk
{
    class DLLInfoLoader
    {
        public static DLLInfoLoader Instance => instance;

        /// <summary>
        /// Plugin type suffixes. Their order sets the scan order, so a utilityplugin entry is
        /// processed after a uiplugin one and can replace it when both use the same module name.
        /// </summary>
        private readonly string[] safDllType = { "uiplugin", "utilityplugin" };

        /// <summary>
        /// Built-in descriptions, filled once by LoadDefaultInfo and consulted only when the
        /// scanned table lacks the module name.
        /// </summary>
        private readonly Dictionary<string, ExternalDLLInfo> defaultDict = new Dictionary<string, ExternalDLLInfo>();
        /// <summary>
        /// Descriptions from installed apps, keyed by module name; there is one entry per name, and
        /// clashes are settled in LoadSharedDll.
        /// </summary>
        private Dictionary<string, ExternalDLLInfo> dllInfoDict = new Dictionary<string, ExternalDLLInfo>();

        /// <summary>
        /// Defaults are filled independently of the scan, so GetDllInfo can still answer for
        /// built-in module names when the scan finds nothing.
        /// </summary>
        private DLLInfoLoader()
        {
            SAFLogger.Log("LoadDefaultInfo");
            LoadDefaultInfo();
            SAFLogger.Log("LoadSharedDll");
            LoadSharedDll();
        }

        /// <summary>
        /// Registers the fixed descriptions under their module names. Each libPath here is already
        /// a full path, unlike scanned entries, whose path is assembled later.
        /// </summary>
        private void LoadDefaultInfo()
        {
            SAFLogger.Log();
            ExternalDLLInfo info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.store";
            info.dlltype = "uiplugin";
            info.moduleName = "AppsDetailPlugin";
            info.libName = "CommonStore.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.store/shared/res/lib/netcoreapp2.0/CommonStore.dll";
            info.className = "Tizen.TV.Service.CommonStore.CommonDetail";
            defaultDict["AppsDetailPlugin"] = info;

            info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.searchall";
            info.dlltype = "uiplugin";
            info.moduleName = "CommonSearchPlugin";
            info.libName = "CommonSearch.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.searchall/shared/lib/netcoreapp2.0/CommonSearch.dll";
            info.className = "Tizen.TV.Service.CommonSearch.CommonSearch";
            defaultDict["CommonSearchPlugin"] = info;

            info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.store";
            info.dlltype = "utilityplugin";
            info.moduleName = "AppLaunchPlugin";
            info.libName = "AppLaunchPlugin.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.store/shared/res/lib/netcoreapp2.0/AppLaunchPlugin.dll";
            info.className = "Tizen.TV.Service.AppLaunchPlugin.AppLaunchPlugin";
            defaultDict["AppLaunchPlugin"] = info;

            info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.cnsearch";
            info.dlltype = "uiplugin";
            info.moduleName = "CNCommonSearchPlugin";
            info.libName = "CNCommonSearch.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.cnsearch/shared/lib/netcoreapp2.0/CNCommonSearch.dll";
            info.className = "Tizen.TV.Service.CNCommonSearch.CommonSearch";
            defaultDict["CNCommonSearchPlugin"] = info;

            info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.safLaunchBridge";
            info.dlltype = "uiplugin";
            info.moduleName = "MessageBoxPlugin";
            info.libName = "MessageBoxPlugin.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.safLaunchBridge/shared/lib/netcoreapp2.0/MessageBoxPlugin.dll";
            info.className = "Tizen.TV.Service.MessageBox.MessageBoxPlugin";
            defaultDict["MessageBoxPlugin"] = info;

            info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.safLaunchBridge";
            info.dlltype = "uiplugin";
            info.moduleName = "PinPopupPlugin";
            info.libName = "PinPopupPlugin.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.safLaunchBridge/shared/lib/netcoreapp2.0/PinPopupPlugin.dll";
            info.className = "Tizen.TV.Service.PinPopup.PinPopupPlugin";
            defaultDict["PinPopupPlugin"] = info;

            info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.safLaunchBridge";
            info.dlltype = "utilityplugin";
            info.moduleName = "NetworkUtilPlugin";
            info.libName = "NetworkUtilPlugin.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.safLaunchBridge/shared/lib/netcoreapp2.0/NetworkUtilPlugin.dll";
            info.className = "Tizen.TV.Service.NetworkUtil.NetworkUtilPlugin";
            defaultDict["NetworkUtilPlugin"] = info;

            info = new ExternalDLLInfo();
            info.appID = "com.quavilor.tv.safLaunchBridge";
            info.dlltype = "uiplugin";
            info.moduleName = "NetErrorPopupPlugIn";
            info.libName = "NetErrorPopupPlugIn.dll";
            info.libPath = "/opt/usr/apps/com.quavilor.tv.safLaunchBridge/shared/lib/netcoreapp2.0/NetErrorPopupPlugIn.dll";
            info.className = "Tizen.TV.Service.NetErrorPopup.NetErrorPopupPlugIn";
            defaultDict["NetErrorPopupPlugIn"] = info;
        }

        /// <summary>
        /// Merges both plugin types from the cached metadata into dllInfoDict. A second call
        /// updates the existing table rather than clearing it, and Init does not rescan once the
        /// cache is saved.
        /// </summary>
        public void LoadSharedDll()
        {
            SAFLogger.Log();
            // Init runs outside the try block below, so an exception from the metadata scan is not
            // caught by this method.
            ScanPlugInInfo.Instance.Init();

            SAFLogger.Log("SafSDKVersion = 1.21.09091");
            try
            {
                var cacheJsonData = ScanPlugInInfo.Instance.CacheJsonData;
                if (cacheJsonData == null)
                {
                    SAFLogger.E("cacheJsonData = null");
                    return;
                }

                for (int i = 0; i < safDllType.Length; ++i)
                {
                    var safDLLTypeKey = "http://developer.quavilor.com/tizen/metadata/support-saf-external-" + safDllType[i];
                    if (cacheJsonData.ContainsKey(safDLLTypeKey))
                    {
                        // The cached value is a JSON array stored as a string, so it is parsed
                        // again here into one element per plugin.
                        var dLLInfoJArray = JArray.Parse(cacheJsonData[safDLLTypeKey].ToString());
                        foreach (var element in dLLInfoJArray)
                        {
                            // Fields absent from the element keep the empty-string defaults set by
                            // the ExternalDLLInfo constructor.
                            var dLLInfo = JsonConvert.DeserializeObject<ExternalDLLInfo>(element.ToString());
                            var sharedPath = GetAppSharedPath(dLLInfo.appID);
                            // Example: shared path S/, metadata libPath lib/ and libName P.dll
                            // give S/lib/P.dll; the metadata libPath therefore needs its trailing
                            // slash.
                            dLLInfo.libPath = sharedPath + dLLInfo.libPath + dLLInfo.libName;
                            // A libPath containing segments such as ../../ resolves outside the
                            // shared folder, so that entry is skipped and later entries still
                            // load.
                            if (!IsInsideFolder(dLLInfo.libPath, sharedPath))
                            {
                                SAFLogger.E("libPath is outside shared folder, skip = " + dLLInfo.libPath);
                                continue;
                            }
                            // Duplicate moduleName: a later entry replaces the earlier one unless
                            // the earlier one came from com.quavilor.tv.SAFCommonPlugin, which is
                            // kept.
                            if (dllInfoDict.ContainsKey(dLLInfo.moduleName))     // the muduleName is the same 
                            {
                                SAFLogger.Log("contains same moduleName = " + dLLInfo.moduleName);
                                var beforeInfo = dllInfoDict[dLLInfo.moduleName];
                                SAFLogger.Log("before app = " + beforeInfo?.appID + ", new app = " + dLLInfo.appID);
                                if (beforeInfo?.appID != "com.quavilor.tv.SAFCommonPlugin")
                                {
                                    SAFLogger.Log("remove same plugin, add new");
                                    dllInfoDict.Remove(dLLInfo.moduleName);
                                    dllInfoDict.Add(dLLInfo.moduleName, dLLInfo);
                                }
                            }
                            else
                            {
                                dllInfoDict.Add(dLLInfo.moduleName, dLLInfo);
                            }
                        }
                    }
                }

                foreach (var item in dllInfoDict)
                {
                    SAFLogger.Log("//////////////////////////////////////////////");
                    CommonFunctions.PrintDllInfo(item.Value);
                }

            }
            catch (Exception e)
            {
                // An exception stops processing of the remaining entries, but entries already
                // added stay in dllInfoDict.
                SAFLogger.Log("ReadCache exception = " + e.Message);
            }
        }

        /// <summary>
        /// Looks up the scanned table first, then the defaults. A name found in neither makes the
        /// dictionary indexer throw, and a null name makes ContainsKey throw; both are caught and
        /// return null, which callers must check.
        /// </summary>
        public ExternalDLLInfo GetDllInfo(string moduleName)
        {
            try
            {
                if (!dllInfoDict.ContainsKey(moduleName))
                {
                    SAFLogger.E("try getting from defaultDict...");
                    return defaultDict[moduleName];
                }
                return dllInfoDict[moduleName];
            }
            catch (Exception e)
            {
                SAFLogger.Log("module name not exist!!! e = " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the app's shared folder with a trailing slash: the standard install location if
        /// that directory exists, otherwise the package root path from PackageManager. Exceptions
        /// from the package lookup are not caught here.
        /// </summary>
        public string GetAppSharedPath(string appID)
        {
            SAFLogger.Log("appID = " + appID);

            string sharedPath;
            if (Directory.Exists("/opt/usr/apps/" + appID + "/shared/"))
            {
                sharedPath = "/opt/usr/apps/" + appID + "/shared/";
            }
            else
            {
                Package package = PackageManager.GetPackage(appID);
                sharedPath = package.RootPath + "/shared/";
            }

            SAFLogger.Log("sharedPath = " + sharedPath);

            return sharedPath;
        }

        /// <summary>
        /// Compares the paths after resolving both to absolute form, which collapses .. segments.
        /// The base gets a trailing separator so that base a/shared does not match a/shared2/file.
        /// Any path error counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string path, string baseFolder)
        {
            try
            {
                string fullBase = Path.GetFullPath(baseFolder);
                if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fullBase += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.Ordinal);
            }
            catch (Exception e)
            {
                SAFLogger.E("invalid path = " + path + ", e.Message: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Created when the class is first used, so the first access to Instance performs the full
        /// default load and metadata scan.
        /// </summary>
        private static DLLInfoLoader instance = new DLLInfoLoader();
    }
}
