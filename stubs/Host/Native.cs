// Points every DllImport that the machine cannot satisfy at the native stand-in
// (libtizenstub.so, built from stubs/native), so the device's libraries resolve here.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace StubHost
{
    public static class Native
    {
        static IntPtr stub;
        static bool installed;

        public static void Install(string folder)
        {
            if (installed)
            {
                return;
            }
            installed = true;
            string path = Path.Combine(folder, "libtizenstub.so");
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += (Assembly assembly, string name) =>
            {
                // A library a package ships for this machine (e.g. sqlite-net's e_sqlite3) loads
                // from the package's runtimes/<rid>/native folder.
                string shipped = Path.Combine(folder, "runtimes", RuntimeInformation.RuntimeIdentifier, "native", "lib" + name + ".so");
                if (!File.Exists(shipped))
                {
                    shipped = Path.Combine(folder, "runtimes", "linux-" + RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant(), "native", "lib" + name + ".so");
                }
                if (File.Exists(shipped) && NativeLibrary.TryLoad(shipped, out IntPtr own))
                {
                    return own;
                }
                if (stub == IntPtr.Zero)
                {
                    stub = NativeLibrary.Load(path);
                }
                return stub;
            };
            stub_set_setting_lookup(settingLookup);
        }

        /// <summary>Hands the native stand-in a setting's value (malloc'd, the native side frees it), or null.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate IntPtr SettingLookup(IntPtr key);

        /// <summary>Kept in a field: the native stand-in holds its function pointer for the whole run.</summary>
        static readonly SettingLookup settingLookup = key =>
        {
            string value = Host.Setting(Marshal.PtrToStringUTF8(key));
            return value == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUTF8(value);
        };

        [DllImport("libtizenstub.so")]
        static extern void stub_set_setting_lookup(SettingLookup lookup);

        [DllImport("libtizenstub.so")]
        static extern void stub_set_root(string root);

        [DllImport("libtizenstub.so")]
        static extern int stub_key_grabbed(string name);

        [DllImport("libtizenstub.so")]
        static extern void stub_sourcelist_changed();

        /// <summary>Tells the source list's change callbacks that the sources changed.</summary>
        public static void SourceListChanged()
        {
            if (installed)
            {
                stub_sourcelist_changed();
            }
        }

        [DllImport("libtizenstub.so")]
        static extern int stub_app_zone(string appId);

        /// <summary>The resource center's zone the app was placed in last (rc_set_app_zone_info), 0 if none.</summary>
        public static int AppZone(string appId) => installed && appId != null ? stub_app_zone(appId) : 0;

        /// <summary>Whether the native key router grabbed the key for the window.</summary>
        public static bool KeyGrabbed(string keyName) => installed && stub_key_grabbed(keyName) != 0;

        /// <summary>Tells the native stand-in the run's root, where its named pipes live.</summary>
        public static void SetRoot(string root)
        {
            stub_set_root(root);
            // The TV service daemon's stand-in answers the native TV service connection.
            TVServiceDaemon.Attach();
            // The IoT cloud's stand-in answers the native digital-butler library's service calls.
            IoTCloud.Attach();
            // The floor map builder's and the app data channel's stand-in.
            FloorMap.Attach();
            // The Seal server's stand-in answers the Seal client library's websocket.
            SealServer.Attach();
        }

        /// <summary>Resolves the assemblies of out/ by name, for programs loaded from there.</summary>
        public static void ResolveAssembliesFrom(string folder)
        {
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string file = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(file) ? context.LoadFromAssemblyPath(file) : null;
            };
        }
    }
}
