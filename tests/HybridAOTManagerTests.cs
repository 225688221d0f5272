/*
 * Checks program 146 on a throwaway package. Its bin folder holds A.dll and A.ni.dll, its lib
 * folder holds B.dll, and a tail process keeps A.dll open while its pid is given as the running
 * app. The test expects a timeout exit, a profile line for each assembly and a status file for the
 * check request.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    public class HybridAOTManagerTests
    {
        const string DataPath = "/opt/usr/home/owner/share/dotnet/HybridAOT/";

        [Fact]
        public void RequestFoldersUpdateTheProfileAndWriteTheStatusThenItExitsWhenIdle()
        {
            string root = Run.NewRoot();
            // Takes the run root's folder name from its 13th character on, which ties the package
            // name, and so its profile file under DataPath, to this run.
            string pkg = "pkgT" + Path.GetFileName(root).Substring(12);
            string pkgRoot = Path.Combine(root, pkg);
            foreach (var d in new[] { "bin", "lib", "shared/res" })
            {
                Directory.CreateDirectory(Path.Combine(pkgRoot, d));
            }
            File.WriteAllText(Path.Combine(pkgRoot, "bin/A.dll"), "a");
            File.WriteAllText(Path.Combine(pkgRoot, "bin/A.ni.dll"), "a");
            File.WriteAllText(Path.Combine(pkgRoot, "lib/B.dll"), "b");
            Directory.CreateDirectory("/tmp/hybridAOT");
            // A running app that holds A.dll open: its fds are what the manager scans.
            using var app = Process.Start(new ProcessStartInfo("tail", "-f " + Path.Combine(pkgRoot, "bin/A.dll")));
            string[] settings =
            {
                "package." + pkg + ".path=" + pkgRoot,
                "app.appT.package=" + pkg,
                "app.appT.running=" + app.Id,
                "app.appT.metadata.http://tizen.org/metadata/prefer_dotnet_aot=dynamic",
            };
            // Runs beside the manager. After 3 s it drops an AppLaunched folder naming the
            // package, app and pid, plus an AppAotCheck folder with 42, which names the status
            // file checked last. It kills the tail app 5 s later.
            var killer = new Thread(() =>
            {
                Thread.Sleep(3000);
                Directory.CreateDirectory("/tmp/hybridAOT/[AppLaunched]" + pkg + ":appT:" + app.Id);
                Directory.CreateDirectory("/tmp/hybridAOT/[AppAotCheck]" + pkg + ":42");
                Thread.Sleep(5000);
                app.Kill();
            });
            killer.Start();
            // The 60 s wait outlasts both the requests and the app, so the manager must end on its
            // own timeout.
            var run = Run.Start("146", new string[0], settings, "wait 60000\n", root);

            Assert.Contains("Exit HybridAOTManager because of timeout!", run.Err);
            string[] profile = File.ReadAllLines(DataPath + pkg + ".json");
            Assert.Contains(Path.Combine(pkgRoot, "bin/A.dll") + ":2", profile);
            Assert.Contains(Path.Combine(pkgRoot, "lib/B.dll") + ":0", profile);
            Assert.Equal("SUCCESS::1:2", File.ReadAllText(DataPath + pkg + "_42"));
        }
    }
}
