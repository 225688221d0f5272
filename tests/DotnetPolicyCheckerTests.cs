/*
 * Runs the policy checker (030) in developer mode with API paths pointed at an empty folder,
 * writes whitelist and validation requests into its pipe, and checks that the PASS or FAIL answers
 * come back in the same order. A second test shows that the checker stops when developer mode is
 * off.
 */
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    public class DotnetPolicyCheckerTests
    {
        [Fact]
        public void PipeMessagesAreCheckedAgainstTheWhiteList()
        {
            string root = Run.NewRoot();
            foreach (var d in new[] { "fx", "app1/bin", "app1/lib", "app2/bin", "app2/lib" })
            {
                Directory.CreateDirectory(Path.Combine(root, d));
            }
            // 157_Tizen.dll imports three native libraries: app1 ships them, app2 does not.
            string dll = Path.Combine(System.AppContext.BaseDirectory, "157_Tizen.dll");
            File.Copy(dll, Path.Combine(root, "app1/bin/157_Tizen.dll"));
            File.Copy(dll, Path.Combine(root, "app2/bin/157_Tizen.dll"));
            foreach (var so in new[] { "libdotnet_plugin.so", "libvconf.so.0", "libdotnet-native-bridge.so" })
            {
                File.WriteAllText(Path.Combine(root, "app1/lib", so), "");
            }
            // Messages take the form type:id:path. The expected answers in order: app1's
            // registration passes, app2's fails, validating the DLL under 101 passes, and the
            // empty path fails.
            string[] messages =
            {
                "AddAppLibsToWhiteList:101:" + root + "/app1",
                "AddAppLibsToWhiteList:102:" + root + "/app2",
                "RequestForDllValidation:101:" + root + "/app1/bin/157_Tizen.dll",
                "RequestForDllValidation:101:",
            };
            var writer = new Thread(() =>
            {
                string pipe = Path.Combine(root, "dotnet-policy-pipe");
                // Waits at most 10 s (100 polls of 100 ms) for the checker to create its pipe.
                for (int i = 0; i < 100 && !File.Exists(pipe); i++)
                {
                    Thread.Sleep(100);
                }
                foreach (var m in messages)
                {
                    File.AppendAllText(pipe, m + "\n");
                    // The four messages are spaced about 2 s apart in total, which fits inside the
                    // script's wait of 5000 ms.
                    Thread.Sleep(500);
                }
            });
            writer.Start();
            var run = Run.Start("030", new string[0], new[] { "db/sdk/develop/mode=1", "db/dotnet-tv/tizen_api_path=" + root + "/fx", "db/dotnet/tizen_api_path=" + root + "/fx" }, "wait 5000\n", root);

            // Keeps only the pipe answer lines, in the order they were written.
            var answers = System.Linq.Enumerable.Where(run.Out.Split('\n'), l => l.StartsWith("pipe: "));
            Assert.Equal(new[] { "pipe: PASS", "pipe: FAIL", "pipe: PASS", "pipe: FAIL" }, answers);
            Assert.Contains("refers a forbidden assembly directly - libdotnet_plugin.so", run.Out);
        }

        [Fact]
        public void DeveloperModeOffExits()
        {
            var run = Run.Start("030", new string[0], new[] { "db/sdk/develop/mode=0" }, "wait 30000\n");
            Assert.Contains("sdbMode is OFF", run.Err);
            Assert.Contains("OnTerminate is called", run.Err);
        }
    }
}
