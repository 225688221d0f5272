// The device's security label for programs that start without the launcher (the examples of the
// libraries): as the launcher does, the program starts itself again with the label's stand-in
// (stubs/native/preload, libtizenpreload.so) preloaded, and hands on that run's exit code.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace StubHost
{
    public static class Preload
    {
        /// <summary>
        /// True when this process started the program again with the label's stand-in; exitCode is
        /// then that run's. False when the stand-in is already loaded (or not built): go on.
        /// </summary>
        public static bool Relaunched(string[] args, out int exitCode)
        {
            exitCode = 0;
            string preload = Path.Combine(AppContext.BaseDirectory, "libtizenpreload.so");
            if (!File.Exists(preload) || (Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains(preload))
            {
                return false;
            }
            var psi = new ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false };
            if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
            {
                psi.ArgumentList.Add(Assembly.GetEntryAssembly().Location);
            }
            foreach (var a in args)
            {
                psi.ArgumentList.Add(a);
            }
            psi.Environment["LD_PRELOAD"] = (preload + " " + Environment.GetEnvironmentVariable("LD_PRELOAD")).Trim();
            using var child = Process.Start(psi);
            child.WaitForExit();
            exitCode = child.ExitCode;
            return true;
        }
    }
}
