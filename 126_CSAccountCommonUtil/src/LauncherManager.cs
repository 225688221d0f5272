/*
 * Builds a static registry the first time Modules is used, mapping each ModuleLauncher value to a
 * launcher instance and its LauncherInfo attribute, and each ModulePages value to its PageInfo
 * attribute. The static constructor selects loaded assemblies whose full name contains the package
 * string and notes matching DLL files under the executable's folder tree that are not loaded yet.
 * It then reads the attributes from each loaded assembly. GetLauncher reads the registry and, on a
 * miss, loads noted files whose path contains the launcher's remark and scans them. When
 * SSOUtil.Is23RC is true, the default launcher becomes RemoteLoginQR_Signin, and MainBenefit is
 * remapped to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.Applications;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// Marks a class that the scan creates as an IModuleLauncher; one class can serve several
    /// ModuleLauncher values and shares one instance among them.
    /// </summary>
    public class LauncherInfo : Attribute
    {
        public ModuleLauncher[] Launcher { get; set; }

        /// <summary>
        /// With params, an attribute written with no arguments gives an empty array, so that class
        /// registers under no launcher.
        /// </summary>
        public LauncherInfo(params ModuleLauncher[] launcher)
        {
            Launcher = launcher;
        }

        public override string ToString()
        {
            return string.Format("Modules : [{0}]", Launcher);
        }

    }

    /// <summary>
    /// Marks a page class; the scan keys it by PageType and fills ClassFullName itself rather than
    /// taking it from the constructor.
    /// </summary>
    public class PageInfo : Attribute
    {
        public ModulePages PageType { get; set; }
        public ModuleLauncher Launcher { get; set; }
        /// <summary>
        /// Stays empty until the scan sets it to the marked type's assembly-qualified name.
        /// </summary>
        public string ClassFullName { get; set; } = string.Empty;

        public bool NeedHideAnimation { get; set; }

        public PageTemplateType TemplateType { get; set; }

        public PageInfo(ModulePages pageType, ModuleLauncher launcher, PageTemplateType type, bool needHideAnimation = true)
        {
            PageType = pageType;
            Launcher = launcher;
            TemplateType = type;
            NeedHideAnimation = needHideAnimation;
        }

        public override string ToString()
        {
            return string.Format("Modules : [{0}], [{1}], [{2}], [{3}], [{4}]", PageType,
                ClassFullName, Launcher, TemplateType, NeedHideAnimation);
        }
    }

    public class Modules
    {
        /// <summary>
        /// Substring used both to select loaded assemblies by full name and to build the DLL file
        /// search pattern.
        /// </summary>
        private static string CSACCOUNT_PKG = "CSAccount";

        /// <summary>
        /// Filled with Add, so a second page with the same PageType throws; the per-type catch in
        /// the scan logs this and moves on.
        /// </summary>
        private static readonly Dictionary<ModulePages, PageInfo> ModulePageList = new Dictionary<ModulePages, PageInfo>();

        /// <summary>
        /// Filled with TryAdd, so the first instance registered for a launcher wins and rescans
        /// never replace it.
        /// </summary>
        private static readonly Dictionary<ModuleLauncher, IModuleLauncher> LaunchList = new Dictionary<ModuleLauncher, IModuleLauncher>();

        private static readonly Dictionary<ModuleLauncher, LauncherInfo> LaunchInfoList = new Dictionary<ModuleLauncher, LauncherInfo>();

        /// <summary>
        /// try reload assembly when can not find
        /// </summary>
        private static readonly List<string> UnLoadAssembly = new List<string>();

        public static ModuleLauncher DefaultModuleLauncherEnum()
        {
            if (SSOUtil.Is23RC())
            {
                return ModuleLauncher.RemoteLoginQR_Signin;
            }

            return ModuleLauncher.MainBenefit;
        }

        /// <summary>
        /// Resolves through GetLauncher, so it can return null when the launcher is not registered.
        /// </summary>
        public static IModuleLauncher DefauleModule()
        {
            if (SSOUtil.Is23RC())
            {
                return GetLauncher(ModuleLauncher.RemoteLoginQR_Signin);
            }

            return GetLauncher(ModuleLauncher.MainBenefit);
        }


        /// <summary>
        /// Builds a one-entry map from "MainBenefit" to the default launcher's name; under Is23RC,
        /// "MainBenefit" becomes "RemoteLoginQR_Signin". Any other string, null or empty is
        /// returned unchanged, and so is every input when Is23RC is false.
        /// </summary>
        public static string ModulesLaunchReMap(string old)
        {
            if (SSOUtil.Is23RC())
            {
                Dictionary<string, string> modulesLaunchReMapList = new Dictionary<string, string>();
                modulesLaunchReMapList.Add(ModuleLauncher.MainBenefit.ToString(), DefaultModuleLauncherEnum().ToString());
                var reMap = modulesLaunchReMapList;
                if (!string.IsNullOrEmpty(old) && reMap.ContainsKey(old))
                {
                    reMap.TryGetValue(old, out var value);
                    return value ?? old;
                }
            }

            return old;
        }

        /// <summary>
        /// Search Launcher and PageInfo Definition in Assembly
        /// </summary>
        /// <param name="csaccountPkgAssembly"></param>
        private static void LoadLauncherAndPageInfoFromAssembly(Assembly csaccountPkgAssembly)
        {
            SSOLogger.Info(csaccountPkgAssembly.FullName ?? "");

            //1. STEP1. get all Launcher impl and crate by reflection
            var launcherImpl =
                csaccountPkgAssembly.GetTypes().Where(t => t.GetCustomAttributes(typeof(LauncherInfo), false).Length > 0)
                    .ToArray();

            // The instance is created once per type from its assembly-qualified name and reused
            // for every launcher value listed in its attributes; if GetInstance returns null,
            // nothing from that type is registered.
            foreach (var ty in launcherImpl)
            {
                var attr = ty.GetCustomAttributes(typeof(LauncherInfo), false);
                if (!string.IsNullOrEmpty(ty.AssemblyQualifiedName))
                {
                    var ins = SSOUtil.GetInstance<IModuleLauncher>(ty.AssemblyQualifiedName);

                    foreach (var module in attr.Cast<LauncherInfo>())
                    {
                        foreach (var moduleLauncher in module.Launcher)
                        {
                            if (null != ins)
                            {
                                //2. STEP2. add Instance to launch list
                                SSOLogger.Info(string.Format("Add Launcher instance {0}: {1}   {2}", moduleLauncher, ty.FullName, ty.Name));
                                // Both maps use TryAdd with the same key, so the instance and its
                                // attribute stay paired for the first registration.
                                LaunchList.TryAdd(moduleLauncher, ins);
                                LaunchInfoList.TryAdd(moduleLauncher, module);
                            }
                        }
                    }
                }
            }

            SSOLogger.End("Get Launcher Finish");

            var pageinfos = csaccountPkgAssembly.GetTypes()
                .Where(t => t.GetCustomAttributes(typeof(PageInfo), false).Length > 0).ToArray();
            foreach (var ty in pageinfos)
            {
                SSOLogger.Info("Pages : " + ty.FullName + "   " + ty.Name);

                // The try is per type, so a throwing Add affects only the rest of that type's
                // attributes.
                try
                {
                    var attr = ty.GetCustomAttributes(typeof(PageInfo), false);
                    foreach (var module in attr.Cast<PageInfo>())
                    {
                        if (string.IsNullOrEmpty(ty.AssemblyQualifiedName)) continue;
                        module.ClassFullName = ty.AssemblyQualifiedName;
                        ModulePageList.Add(module.PageType, module);
                        SSOLogger.Info($"{module}");
                    }
                }
                catch (Exception exception)
                {
                    SSOLogger.Err(exception.Message + "  " + exception.StackTrace);
                }
            }

            SSOLogger.End("Get Page Finish");
        }

        /// <summary>
        /// Load all modules and launchers
        /// </summary>
        static Modules()
        {
            SSOLogger.Start("Init all launcher and pages starts");

            //Get sso assemblys
            var asms = AppDomain.CurrentDomain.GetAssemblies().Where(t => !string.IsNullOrEmpty(t.FullName) && t.FullName.Contains(CSACCOUNT_PKG));
            if (null != asms)
            {
                //Check whether all assembly is loaded
                try
                {
                    // Holds simple assembly names, which is the form the file-name comparison
                    // below produces.
                    var loadedAsm = new List<string>();
                    foreach (var csaccountPkgAssembly in asms)
                    {
                        var loadedAsmName = csaccountPkgAssembly.GetName().Name;
                        if (null != loadedAsmName)
                        {
                            loadedAsm.Add(loadedAsmName);
                        }
                    }

                    // Outside a running application, the null-conditional chain yields null,
                    // GetDirectoryName returns null, and the file check is skipped.
                    var executablePath = Path.GetDirectoryName(Application.Current?.ApplicationInfo?.ExecutablePath);
                    if (!string.IsNullOrEmpty(executablePath))
                    {
                        var workingDir = new System.IO.DirectoryInfo(executablePath);

                        // Searches subfolders too, for any DLL whose name contains the package
                        // string.
                        var assemblyFiles = workingDir.GetFiles("*" + CSACCOUNT_PKG + "*.dll",
                            SearchOption.AllDirectories);
                        foreach (var fi in assemblyFiles)
                        {
                            // Files whose names contain ".ni." are excluded from the comparison.
                            if (!fi.Name.Contains(".ni."))
                            {
                                // Strips the extension so the file name compares against simple
                                // names: "CSAccount.Login.dll" becomes "CSAccount.Login".
                                var assemblyName = fi.Name.Replace(".dll", "");

                                if (!loadedAsm.Contains(assemblyName))
                                {
                                    //absent
                                    SSOLogger.Info(fi.FullName + " is >>>>>>>not loaded");
                                    // Stores the full path, which GetLauncher later matches
                                    // against a launcher's remark and passes to Assembly.LoadFile.
                                    UnLoadAssembly.Add(fi.FullName);
                                }
                                else
                                {
                                    //loaded
                                    SSOLogger.Info(fi.FullName + " is <<<<<<<loaded");
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // An error in the file check is only logged; the scan of loaded assemblies
                    // below still runs.
                    SSOLogger.Err(string.Format("{0} : {1} : {2}", exception, exception.Message, exception.StackTrace));
                }

                // Get all launcher and pages
                foreach (var assem in asms)
                {
                    // Only assemblies already loaded are scanned here; files noted as not loaded
                    // are left until GetLauncher misses.
                    LoadLauncherAndPageInfoFromAssembly(assem);
                }
            }

            SSOLogger.End("Init all launcher and pages ends");
        }

        /// <summary>
        /// Get Launcher by ModuleLauncher
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public static IModuleLauncher GetLauncher(ModuleLauncher m)
        {
            SSOLogger.Start();
            // On a miss, TryGetValue leaves ret null, which selects the reload path below.
            LaunchList.TryGetValue(m, out var ret);

            if (null != ret)
            {
                SSOLogger.Info($"GetLauncher {m}");
            }
            else
            {
                SSOLogger.Err(String.Format("{0} is not load", m));

                //if null, try to load assembly again.
                foreach (var unLoadAsm in UnLoadAssembly)
                {
                    // A path matches when it contains the remark string of m; every matching file
                    // is loaded and scanned. Entries are never removed from the list, so a later
                    // miss can load the same file again.
                    if (unLoadAsm.Contains(m.GetRemark()))
                    {
                        // Get all launcher and pages
                        LoadLauncherAndPageInfoFromAssembly(Assembly.LoadFile(unLoadAsm));
                        // Read again after each scan, so ret reflects any file that registered m;
                        // TryAdd keeps the first registration.
                        LaunchList.TryGetValue(m, out ret);
                    }
                }
            }

            // Null when neither the registry nor any matching file provides the launcher.
            return ret;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes by callers change the registry.
        /// </summary>
        public static Dictionary<ModuleLauncher, IModuleLauncher> GetLauncher()
        {
            return LaunchList;
        }

        /// <summary>
        /// Also returns the live dictionary, keyed by page type.
        /// </summary>
        public static Dictionary<ModulePages, PageInfo> GetModulePages()
        {
            return ModulePageList;
        }
    }
}
