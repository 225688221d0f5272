/*
 * Passes an assembly path to a native library for ahead-of-time compilation, and deletes two cache
 * text files from the dotnet share folder.
 */
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Tizen;

namespace ReflectionEliminatorService
{
    public class AOTUtils
    {
        [DllImport("/usr/lib/libdotnet_tv_aot.so", EntryPoint= "aot_dll_by_path")]
        private static extern int aot_dll_by_path(string dllPath);
        /// <summary>
        /// The native call's integer result is discarded, so callers receive no status from the
        /// compile.
        /// </summary>
        public static void AOTDllByPath(string path)
        {
            aot_dll_by_path(path);
        }

        internal static void RemoveDotnetCacheFile()
        {
            Log.Info(ComData.LogTag, "Remove Dotnet CacheFiles");
            FileUtils.DeleteFile("/opt/usr/home/owner/share/dotnet/CoBA.txt");
            FileUtils.DeleteFile("/opt/usr/home/owner/share/dotnet/TPA.txt");
        }
    }
}
