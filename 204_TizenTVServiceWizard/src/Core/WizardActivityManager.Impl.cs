/*
 * Discovers and loads wizard activity plugin assemblies, both at startup and whenever a qualifying
 * package finishes installing or updating. Init first scans every installed application whose
 * metadata marks it as a wizard activity provider, checks that its package holds the platform
 * privilege, then loads the matching DLLs from the package's shared resource folder. Each plugin
 * assembly exposes a Factory type whose GetWizardActivity method fills a temporary version
 * manager, and those entries are merged into the shared wvm map, stamped with their package ID.
 * The waCache is loaded before scanning and refreshed from wvm afterwards, so its stored state
 * tracks the registered activities.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System.Threading.Tasks;
using System.Runtime.Loader;
using Tizen.TV.Service.Wizard.Api;

namespace Tizen.TV.Service.Wizard.Core
{
    sealed partial class WizardActivityManager
    {
        private static readonly string EXTENSION_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-wizard-activity";
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Shared registry of activity IDs to agents; filled here and read by the lookup methods
        /// under a lock on its hashs collection.
        /// </summary>
        WizardActivityVersionManager wvm = new WizardActivityVersionManager();
        WizardActivityManagerCache waCache = new WizardActivityManagerCache();
        EventHandler<PackageManagerEventArgs> packageEventHandler = null;

        /// <summary>
        /// Detaches the handler that Init attached, so the package manager's static events stop
        /// referring to this instance.
        /// </summary>
        ~WizardActivityManager()
        {
            Tizen.Applications.PackageManager.InstallProgressChanged -= packageEventHandler;
            Tizen.Applications.PackageManager.UpdateProgressChanged -= packageEventHandler;
            packageEventHandler = null;
        }

        /// <summary>
        /// Loading runs before the handlers are attached, so the initial scan finishes before any
        /// install-complete callback can add more plugins.
        /// </summary>
        internal void Init()
        {
            LoadWizardActivityDlls();

            // Install progress event handler
            packageEventHandler = new EventHandler<PackageManagerEventArgs>(CbProgessChanged);
            Tizen.Applications.PackageManager.InstallProgressChanged += packageEventHandler;
            Tizen.Applications.PackageManager.UpdateProgressChanged += packageEventHandler;


        }

        /// <summary>
        /// Locks on the instance so that a full scan cannot interleave with another call through
        /// this method.
        /// </summary>
        internal void LoadWizardActivityDlls()
        {
            lock (this)
            {
                // A failed cache load is only logged; scanning still goes ahead and the cache is
                // later set from wvm.
                try
                {
                    waCache.Load();
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }

                try
                {
                    using (new CheckTime("Loading External WizardActivity DLLs"))
                    {
                        try
                        {
                            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                            filter.Filter.Add(EXTENSION_METADATA_KEY, "true");
                            // Blocks until the async query finishes; a failure surfaces through
                            // Result and is caught below, which skips only the scan and not the
                            // cache update.
                            IEnumerable<ApplicationInfo> list = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                            foreach (ApplicationInfo appInfo in list)
                            {
                                FSLogger.Info("AppID = " + appInfo.PackageId);
                                LoadExtWizardActivityDlls(appInfo.PackageId);
                            }
                        }
                        catch (Exception ex)
                        {
                            FSLogger.Error($"Exception: {ex}");
                        }
                    }

                    // An empty cache is simply filled; a non-empty one is overwritten only when
                    // its version check against wvm fails, and that case logs that a restart is
                    // needed.
                    if (waCache.IsEmpty())
                    {
                        waCache.Set(wvm); // first time
                    }
                    else
                    {
                        if (!waCache.CheckVersion(wvm))
                        {
                            waCache.Set(wvm);
                            FSLogger.Debug("Extension version mismatch !!! Please restart C#FS");
                        }
                    }

                    FSLogger.Debug("------- END");
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Each call has its own try block, so a package that fails the checks is logged and the
        /// caller's loop goes on to the next package.
        /// </summary>
        internal void LoadExtWizardActivityDlls(string packageId)
        {
            using (new CheckTime("LoadExtViewPluginDlls - " + packageId))
            {
                try
                {
                    Package package = Tizen.Applications.PackageManager.GetPackage(packageId);
                    // A missing package or privilege list is turned into an exception so that it
                    // ends up in the same logging path as the privilege check.
                    if (package == null || package.Privileges == null)
                    {
                        throw new Exception("[" + packageId + "] package is null or package.Privileges is null!!!");
                    }

                    if (package.Privileges.Contains(PLATFORM_PRIVILEGE_NAME) == false)
                    {
                        foreach (string privil in package.Privileges)
                        {
                            FSLogger.Debug("  [" + privil + "]");
                        }
                        throw new Exception("[" + packageId + "] is not signed as Platform Level!!!");
                    }
                    // Plugin DLLs are looked up only in the package's shared resource folder under
                    // its root path.
                    string path = package.RootPath + "/shared/res/";
                    LoadDll(packageId, path);

                }
                catch (Exception ex)
                {
                    FSLogger.Error($"Exception: {ex}");
                }
            }
        }

        /// <summary>
        /// Wraps the delegate and version in an agent and registers it; a false result from Add is
        /// only logged.
        /// </summary>
        void AddViewPlugin(ref WizardActivityVersionManager wvm, string activityID, string doxygen, int version, DelegateFork function)
        {
            if (wvm.Add(activityID, new WizardActivityAgent(function, version), doxygen) == false)
            {
                FSLogger.Error("Add " + activityID + " failed");
            }
        }

        /// <summary>
        /// Only files that match the wizard DLL name pattern, are not skipped by suffix, and are
        /// named in the parser's library list get loaded; any other file in the folder is ignored.
        /// </summary>
        internal void LoadDll(string packageId, string path)
        {
            FSLogger.Info("LoadDll START");
            FSLogger.Info("DIRECTORY:" + Directory.GetCurrentDirectory() + "        " + path);

            string[] files = Directory.GetFiles(path, "Com.Quavilor.TV.Wizard.*.dll");
            foreach (string file in files)
            {
                FSLogger.Error("filename:" + file);
                // Text.dll companions are skipped here and loaded only next to their main assembly
                // further down.
                if(file.EndsWith("ni.dll") || file.EndsWith("Text.dll"))
                {
                    continue;
                }
                List<LibData> knowledgeOfExtension = WizardDataParser.GetInstance().GetLibDataList();

                // Cuts off the folder prefix and the four-character ".dll"; for a file of path +
                // "A.B.dll" the libname becomes "A.B", which must equal a LibData name.
                string libname = file.Substring(path.Length, file.Length - path.Length - 4);
                FSLogger.Info("libname:"+ libname);
                LibData libData = knowledgeOfExtension.Find(data => data.name == libname);
                if (libData != null)
                {
                    Assembly assembly = null;
                    FSLogger.Info("filename : " + file);
                    try
                    {
                        // Tries a load by full assembly name first; if that throws, it falls back
                        // to loading straight from the file path.
                        var fullname = AssemblyName.GetAssemblyName(file);
                        FSLogger.Info("fullname : " + fullname.FullName);
                        assembly = Assembly.Load(fullname.FullName);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Assembly.Load failed : " + e.Message);
                        FSLogger.Debug("Assembly.LoadFile: " + file);
                        assembly = Assembly.LoadFile(file);
                    }

                    if (assembly == (Assembly)null)
                    {
                        FSLogger.Error("ERR LoadFile : " + file);
                    }
                    else
                    {
                        // A plugin must provide this exact type name with a public
                        // GetWizardActivity method; either one missing skips the file.
                        Type type = assembly.GetType("Tizen.TV.Service.Wizard.Activity.Factory");
                        if (type == null)
                        {
                            FSLogger.Error("Tizen.TV.Service.Wizard.Activity.Factory class does not exist");
                            continue;
                        }

                        object instance = Activator.CreateInstance(type);
                        MethodInfo mi = instance.GetType().GetTypeInfo().GetMethod("GetWizardActivity");
                        if (mi == (MethodInfo)null)
                        {
                            FSLogger.Error("GetWizardActivity method does not exist");
                            continue;
                        }

                        // A fresh manager per assembly lets every entry it registers be tagged
                        // with this packageId before merging into the shared wvm.
                        WizardActivityVersionManager localWvm = new WizardActivityVersionManager();
                        try
                        {
                            mi.Invoke(instance, new object[] { localWvm });
                        }
                        catch(Exception e)
                        {
                            FSLogger.Error(e);
                            // If the factory call throws, nothing from this assembly is merged and
                            // its Text.dll is not loaded.
                            continue;
                        }
                        lock (localWvm.hashs)
                        {
                            FSLogger.Info($"localWvm.hashs count : {localWvm.hashs.Count}");
                            foreach (KeyValuePair<string, WizardActivityAgent> pair in localWvm.hashs)
                            {
                                pair.Value.packageId = packageId;
                                wvm.Add(pair.Key, pair.Value);
                            }
                        }

                        // Load Text AssemblyLoadContext
                        string dirPath = file.Substring(0, file.Length - 4);
                        FSLogger.Info("Text.dll : " + dirPath + ".Text.dll");
                        if (files.Contains(dirPath + ".Text.dll"))
                        {
                            var assm = AssemblyLoadContext.Default.LoadFromAssemblyPath(dirPath + ".Text.dll");
                            FSLogger.Error("Text.dll LoadFromAssemblyPath done : " + dirPath + ".Text.dll");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the package's application that carries the extension metadata key, otherwise its
        /// first application; returns null if the package or its application list cannot be found.
        /// </summary>
        private static ApplicationInfo FindApplicationInPackage(string packageId)
        {
            IEnumerable<ApplicationInfo> apps = Tizen.Applications.PackageManager.GetPackage(packageId)?.GetApplications();
            if (apps == null)
            {
                return null;
            }
            List<ApplicationInfo> list = apps.ToList();
            return list.FirstOrDefault(a => a.Metadata != null && a.Metadata.ContainsKey(EXTENSION_METADATA_KEY)) ?? list.FirstOrDefault();
        }

        /// <summary>
        /// Serves both install and update progress events; only non-TPK packages are logged here
        /// and every other stage before Completed is ignored.
        /// </summary>
        private void CbProgessChanged(object sender, PackageManagerEventArgs e)
        {


            try
            {
                if (e.PackageType != PackageType.Tpk)
                {
                    FSLogger.Error($"Non-TPK package : [{e.PackageType}|{e.PackageId}|{e.Progress}]");
                    return;
                }

                FSLogger.Debug($"package : [{e.PackageType}|{e.PackageId}|{e.Progress}|{e.State}]");

                if (e.State == PackageEventState.Completed)
                {

                    FSLogger.Info(e.PackageId + " installed");
                    using (var appInfo = FindApplicationInPackage(e.PackageId))
                    {
                        if (appInfo == null)
                        {
                            FSLogger.Error("appInfo is null pkgID: [" + e.PackageId + "]");
                            return;
                        }
                        // Applications whose executable sits under /usr/apps are rejected here
                        // even when they carry the metadata flag.
                        if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                        {
                            FSLogger.Debug("Invalid install path : [" + appInfo.ExecutablePath + "]");
                            return;
                        }

                        string enabled = "";
                        // The metadata value is compared case-insensitively, so "TRUE" also
                        // qualifies, and a missing key leaves the package unloaded.
                        appInfo.Metadata?.TryGetValue(EXTENSION_METADATA_KEY, out enabled);
                        if (enabled?.ToLowerInvariant() == "true")
                        {
                            FSLogger.Info("A New External Wizard Activity has been installed : " + e.PackageId);
                            LoadExtWizardActivityDlls(e.PackageId);
                            FSLogger.Debug("WizardActivity Cache set");
                            // The cache is overwritten right after the new package's DLLs are
                            // merged, so it reflects the enlarged registry.
                            waCache.Set(wvm);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error($"Exception: {ex}");
            }
        }
    }
}
