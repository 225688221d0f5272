/*
 * Resolves a widget's dependencies by simple name against .dll files found in directories
 * registered beforehand. Both the Load override and the Resolving event call Resolve, which loads
 * the first cached file named after the requested assembly into this context. Returning null lets
 * the runtime try the default context and then Resolving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace WidgetContainer
{
    internal class WidgetAssemblyLoader : AssemblyLoadContext
    {
        private const string DllAssemblySuffix = ".dll";

        private static readonly string[] AssemblySuffixes = {
            ".dll",
        };

        private HashSet<FileInfo> AssemblyCache = new HashSet<FileInfo>();

        public WidgetAssemblyLoader()
        {
            Resolving += OnResolving;
        }

        public void AddSearchableDirectory(string directory)
        {
            if (!Directory.Exists(directory)) {
                return;
            }

            var files = Directory.GetFiles(directory);
            foreach (var file in files) {
                var info = new FileInfo(file);
                // Extension includes the dot and the comparison is case-sensitive, so "Foo.DLL" is
                // not cached.
                if (AssemblySuffixes.Contains(info.Extension)) {
                    Logger.Info($"assembly: {file}");
                    AssemblyCache.Add(info);
                }
            }
        }

        protected override Assembly Load(AssemblyName assemblyName)
        {
            Logger.Debug($"{assemblyName}");
            return Resolve(assemblyName);
        }

        private Assembly Resolve(AssemblyName assemblyName)
        {
            foreach (var suffix in AssemblySuffixes) {
                // Matches on file name alone; if several registered directories hold the same
                // name, whichever the set enumerates first is loaded.
                var file = AssemblyCache.FirstOrDefault(x => x.Name == assemblyName.Name + suffix);
                if (file != null) {
                    Logger.Info($"assembly: {file.FullName}");
                    return LoadFromAssemblyPath(file.FullName);
                }
            }
            return null;
        }

        private Assembly OnResolving(AssemblyLoadContext context, AssemblyName assemblyName)
        {
            Logger.Warn($"{assemblyName}");
            return Resolve(assemblyName);
        }
    }
}
