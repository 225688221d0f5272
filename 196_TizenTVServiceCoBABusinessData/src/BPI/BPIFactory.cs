using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.TV.Dotnet.ReflectionEliminator;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// Holds the process's presentation plug-in. AllocInstance loads it from the DLL that
    /// CoBAInitData.presentationDllName names (beside the program's assemblies, where the plug-in's
    /// part is built under that name, e.g. ImplViewDB.dll) through the BPI loader: the platform's
    /// direct call of its entry point (a static Alloc()) where there is one, else by reflection.
    /// </summary>
    public class BPIFactory
    {
        private static BPIBase instance = null;
        private static BPIBaseExtension extInstance = null;
        private static string packageName = null;

        /// <summary>The package of the presentation plug-in.</summary>
        public static void SetPackageName(string name)
        {
            packageName = name;
        }

        /// <summary>The loaded plug-in; null before AllocInstance (or SetInstance).</summary>
        public static BPIBase GetInstance()
        {
            return instance;
        }

        /// <summary>For a program that makes its presentation itself instead of loading it.</summary>
        public static void SetInstance(BPIBase bpi)
        {
            instance = bpi;
        }

        /// <summary>The plug-in's extension (a class of its DLL deriving from BPIBaseExtension); null when it has none.</summary>
        public static BPIBaseExtension GetExtInstance()
        {
            return extInstance;
        }

        /// <summary>
        /// Loads the presentation plug-in dllName of package pkgName and keeps it as the process's
        /// instance; null when the DLL gives no BPIBase.
        /// </summary>
        public static BPIBase AllocInstance(string dllName, string pkgName)
        {
            string path = DllPath(dllName);
            FSLogger.DebugC("AllocInstance %s1 (%s2): %s3", dllName, pkgName, path);
            instance = BPILoader.Invoke(typeof(BPIBase).GetTypeInfo(), path) as BPIBase;
            extInstance = AllocExtension(path);
            return instance;
        }

        /// <summary>The DLL's full path: the plug-ins are installed beside the program's assemblies.</summary>
        private static string DllPath(string dllName)
        {
            if (Path.IsPathRooted(dllName))
            {
                return dllName;
            }
            return Path.Combine(Path.GetDirectoryName(typeof(BPIFactory).Assembly.Location), dllName);
        }

        private static BPIBaseExtension AllocExtension(string path)
        {
            Assembly assembly = Assembly.LoadFrom(path);
            global::System.Type type = assembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract && typeof(BPIBaseExtension).IsAssignableFrom(t));
            if (type == null)
            {
                return null;
            }
            MethodInfo alloc = type.GetMethod("Alloc", BindingFlags.Public | BindingFlags.Static, null, global::System.Type.EmptyTypes, null);
            return (BPIBaseExtension)(alloc != null ? alloc.Invoke(null, null) : Activator.CreateInstance(type, true));
        }
    }
}
