/*
 * Initialize walks every plug-in folder of the given apps and loads each file in it. Load adds a
 * file's page classes to the shared ViewPluginPageManager and records the file. Finish clears
 * both, so a later Initialize starts empty. The classes come from DirectInvoker, or from the DLL's
 * Factory type found by reflection when DirectInvoker is off or returns nothing usable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tizen.TV.Dotnet.ReflectionEliminator;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Loads the page plug-ins of the installed apps that support view plug-ins: each
    /// ViewPlugin*.dll of their shared/res whose Tizen.TV.Service.ViewPlugin.Page.Factory adds
    /// page classes to the home's ViewPluginPageManager (the tile plug-ins' loader finds the
    /// folders and files the same way).
    /// </summary>
    public static class ViewPluginPage
    {
        private const string FactoryTypeName = "Tizen.TV.Service.ViewPlugin.Page.Factory";
        /// <summary>
        /// Holds the paths whose classes have been merged; every read and write of it takes its
        /// lock.
        /// </summary>
        private static readonly List<string> loadedFiles = new List<string>();

        public static void Initialize(string packageId, List<string> otherApps, bool useDirectInvoker)
        {
            using (new CheckTime("ViewPluginPage.Initialize"))
            {
                foreach (string folder in ViewPlugin.PluginFolders(otherApps))
                {
                    foreach (string file in ViewPlugin.PluginFiles(folder))
                    {
                        Load(file, useDirectInvoker);
                    }
                }
                // Logs the ids of all the classes the manager now holds, including any merged
                // earlier.
                FSLogger.InfoC("Page plugins loaded for %s1: %s2", s1: packageId, s2: string.Join(",", ViewPluginPageManager.GetInstance().VersionManager.ClassIds()));
            }
        }

        /// <summary>Calls the DLL's page factory and adds its classes; false when the DLL has none, declines or fails.</summary>
        public static bool Load(string file, bool useDirectInvoker = true)
        {
            lock (loadedFiles)
            {
                // A file that has already been merged counts as loaded and is not read again.
                if (loadedFiles.Contains(file))
                {
                    return true;
                }
            }
            try
            {
                // A null result, or one that is not a ViewPluginPageVersionManager, falls through
                // to reflection.
                ViewPluginPageVersionManager vvm = useDirectInvoker ? DirectInvoker.Invoke(file) as ViewPluginPageVersionManager : null;
                if (vvm == null)
                {
                    // GetType with false returns null, instead of throwing, when the DLL has no
                    // Factory type.
                    Type type = Assembly.LoadFrom(file).GetType(FactoryTypeName, false);
                    if (type == null || !typeof(IViewPluginFactory).IsAssignableFrom(type))
                    {
                        return false;
                    }
                    // The true argument lets a non-public parameterless constructor be used.
                    var factory = (IViewPluginFactory)Activator.CreateInstance(type, true);
                    vvm = new ViewPluginPageVersionManager();
                    // The factory fills vvm through ref. A false answer leaves the file
                    // unrecorded, so a later Load tries it again.
                    if (!factory.GetViewPlugin(ref vvm))
                    {
                        return false;
                    }
                }
                // The file is recorded only after its classes have been merged.
                ViewPluginPageManager.GetInstance().VersionManager.Merge(vvm);
                lock (loadedFiles)
                {
                    loadedFiles.Add(file);
                }
                FSLogger.InfoC("Loaded pages of %s1", s1: Path.GetFileName(file));
                return true;
            }
            catch (Exception e)
            {
                // Any failure, from loading the DLL to the factory call, is logged with the path
                // and ends in false without recording the file.
                FSLogger.ErrorC("Cannot load %s1: %s2", s1: file, s2: e.ToString());
                return false;
            }
        }

        public static void Finish()
        {
            ViewPluginPageManager.GetInstance().VersionManager.Clear();
            lock (loadedFiles)
            {
                loadedFiles.Clear();
            }
        }
    }
}
