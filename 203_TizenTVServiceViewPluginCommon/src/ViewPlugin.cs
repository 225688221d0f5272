using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Dotnet.ReflectionEliminator;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Loads the view plug-ins of the installed apps that support them (metadata key
    /// support-view-plugin): each ViewPlugin*.dll of the app's package shared/res folder whose
    /// Tizen.TV.Service.ViewPlugin.Factory adds its classes to the home's ViewPluginManager.
    /// </summary>
    public static class ViewPlugin
    {
        public static readonly string MetadataKeyViewPlugin = "http://developer.quavilor.com/tizen/metadata/support-view-plugin";
        public static readonly string FilePattern = "ViewPlugin*.dll";
        private const string FactoryTypeName = "Tizen.TV.Service.ViewPlugin.Factory";

        private static readonly List<string> loadedFiles = new List<string>();

        /// <summary>
        /// Loads the plug-ins of every app with the metadata key but the apps in otherApps (the
        /// host's own package included). With useDirectInvoker a DLL's factory is first called
        /// through the platform's reflection-eliminator (as 159 rewrites it), else by reflection.
        /// </summary>
        public static void Initialize(string packageId, List<string> otherApps, bool useDirectInvoker)
        {
            using (new CheckTime("ViewPlugin.Initialize"))
            {
                foreach (string folder in PluginFolders(otherApps))
                {
                    foreach (string file in PluginFiles(folder))
                    {
                        Load(file, useDirectInvoker);
                    }
                }
                FSLogger.InfoC("ViewPlugin loaded for %s1: %s2", s1: packageId, s2: string.Join(",", ViewPluginManager.GetInstance().VersionManager.ClassIds()));
            }
        }

        /// <summary>The shared/res folders of the packages of the apps with the metadata key, but those of otherApps.</summary>
        public static List<string> PluginFolders(List<string> otherApps)
        {
            var folders = new List<string>();
            try
            {
                ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                filter.Filter.Add(MetadataKeyViewPlugin, null);
                foreach (ApplicationInfo appInfo in ApplicationManager.GetInstalledApplicationsAsync(filter).Result)
                {
                    if (otherApps != null && (otherApps.Contains(appInfo.ApplicationId) || otherApps.Contains(appInfo.PackageId)))
                    {
                        FSLogger.InfoC("Skip view plugins of %s1", s1: appInfo.ApplicationId);
                        continue;
                    }
                    string folder = appInfo.SharedResourcePath;
                    if (!string.IsNullOrEmpty(folder) && !folders.Contains(folder))
                    {
                        folders.Add(folder);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return folders;
        }

        /// <summary>The plug-in DLLs of a folder (ViewPlugin*.dll, not the precompiled *.ni.dll), by name.</summary>
        public static List<string> PluginFiles(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return new List<string>();
            }
            return Directory.GetFiles(folder, FilePattern)
                .Where(f => !f.EndsWith(".ni.dll", StringComparison.Ordinal))
                .Select(Path.GetFullPath).OrderBy(f => f, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Calls the DLL's factory and adds what it registered to the manager; false when the DLL
        /// has no tile factory (e.g. a page plug-in), its factory declines or it fails to load.
        /// </summary>
        public static bool Load(string file, bool useDirectInvoker = true)
        {
            lock (loadedFiles)
            {
                if (loadedFiles.Contains(file))
                {
                    return true;
                }
            }
            try
            {
                ViewPluginVersionManager vvm = null;
                if (useDirectInvoker)
                {
                    vvm = DirectInvoker.Invoke(file) as ViewPluginVersionManager;
                }
                if (vvm == null)
                {
                    Assembly assembly = Assembly.LoadFrom(file);
                    Type type = assembly.GetType(FactoryTypeName, false);
                    if (type == null || !typeof(IViewPluginFactory).IsAssignableFrom(type))
                    {
                        FSLogger.DebugC("No view plugin factory in %s1", s1: file);
                        return false;
                    }
                    IViewPluginFactory factory = (IViewPluginFactory)Activator.CreateInstance(type, true);
                    vvm = new ViewPluginVersionManager { loadingPath = file };
                    if (!factory.GetViewPlugin(ref vvm))
                    {
                        FSLogger.InfoC("%s1 registered no view plugin", s1: file);
                        return false;
                    }
                }
                ViewPluginManager.GetInstance().VersionManager.Merge(vvm);
                lock (loadedFiles)
                {
                    loadedFiles.Add(file);
                }
                FSLogger.InfoC("Loaded %s1", s1: Path.GetFileName(file));
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Cannot load %s1: %s2", s1: file, s2: e.ToString());
                return false;
            }
        }

        /// <summary>The home ends: the registrations are dropped.</summary>
        public static void Finish()
        {
            ViewPluginManager.GetInstance().VersionManager.Clear();
            lock (loadedFiles)
            {
                loadedFiles.Clear();
            }
        }
    }
}
