using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The content sharing service (025) with the local-storage provider (029), called over its RPC
    /// port through the launcher's `message CoSSIPCPort command=... data=...`.
    /// </summary>
    public class ContentSharingTests
    {
        const string ForceFile = "/home/owner/share/coss";

        static string[] Settings(params string[] more)
        {
            // The service's stub listens once the app manager is ready.
            File.WriteAllText("/run/.amd_ready", "");
            Directory.CreateDirectory("/home/owner/share");
            var list = new System.Collections.Generic.List<string>
            {
                "appid=com.quavilor.tv.coss",
                "app.com.quavilor.tv.coss.provider.local.metadata.http://developer.quavilor.com/tizen/metadata/support-content-provider=Tizen.TV.Service.ContentSharing.ContentProvider.Local.dll",
                "package.com.quavilor.tv.coss.provider.local.sharedres=" + AppContext.BaseDirectory,
            };
            list.AddRange(more);
            return list.ToArray();
        }

        /// <summary>A call on the service's port, then its answer.</summary>
        static string Message(string command, string pairs = "") => "message CoSSIPCPort command=" + command + " " + pairs + "\nuntil rpc: CoSSIPCPort " + command + "\n";

        [Fact]
        public void AFactoryResetCountAboveTheHistoryWipesTheProvidersDataAndRewritesTheHistory()
        {
            string root = Run.NewRoot();
            // The history (a versioned file pair) is global: the first run finds none and writes it.
            File.Delete("/home/owner/share/.coss-reset.1");
            File.Delete("/home/owner/share/.coss-reset.2");
            var counts = Settings("db/factory/factory_reset_count=3", "db/factory/service_reset_count=1");
            Run.Start("025", new string[0], counts, "", root);
            Directory.CreateDirectory(Path.Combine(root, "data/coss/cache/local-provider"));
            File.WriteAllText(Path.Combine(root, "data/coss/cache/local-provider/old.txt"), "x");

            Run.Start("025", new string[0], counts, "", root);
            Assert.True(File.Exists(Path.Combine(root, "data/coss/cache/local-provider/old.txt")));

            var reset = Run.Start("025", new string[0], Settings("db/factory/factory_reset_count=4", "db/factory/service_reset_count=1"), "", root);
            Assert.Contains("FactoryReset => History : 3, Vconf : 4", reset.Err);
            Assert.False(Directory.Exists(Path.Combine(root, "data/coss")));
        }

        [Fact]
        public void ASmallMemoryModelWithoutTheForceFileExitsElseTheServiceAnswers()
        {
            File.Delete(ForceFile);
            File.Delete("/tmp/coss-normal");
            var refused = Run.Start("025", new string[0], Settings("com.quavilor/featureconf/ddr_memory_size=3"), Message("GetContentSharingFrameworkInfo"));
            Assert.Contains("CoSS not running on this model", refused.Err);
            Assert.DoesNotContain("rpc: CoSSIPCPort", refused.Out);
            Assert.False(File.Exists("/tmp/coss-normal"));

            var started = Run.Start("025", new string[0], Settings(), Message("GetContentSharingFrameworkInfo"));
            Assert.Equal("1", File.ReadAllText("/tmp/coss-normal"));
            Assert.Contains("rpc: CoSSIPCPort GetContentSharingFrameworkInfo done-args=[{\"ID\":\"local-provider\"", started.Out);
        }

        [Fact]
        public void InfoCallsAnswerTheProvidersAndTheChosenOneOrTheException()
        {
            var run = Run.Start("025", new string[0], Settings(),
                Message("GetContentProviderInfo")
                + Message("SetUserConfigurationInfo", "\"data={'PackageName':'t','ContentProviderID':'local-provider'}\"")
                + Message("GetContentProviderInfo")
                + Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'no-provider'}\""));

            Assert.Contains("rpc: CoSSIPCPort GetContentProviderInfo exception=", run.Out);
            Assert.Contains("rpc: CoSSIPCPort SetUserConfigurationInfo\n", run.Out);
            Assert.Contains("rpc: CoSSIPCPort GetContentProviderInfo done-args={\"ID\":\"local-provider\",\"Name\":\"Local Content Provider\"", run.Out);
            Assert.Contains("Unknown content provider: no-provider", run.Out);
        }

        [Fact]
        public void DataRequestsListCopyAndDeleteFilesUnderTheSharedFolder()
        {
            string dir = "/home/owner/share/coss-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(dir + "/out");
            File.WriteAllText(dir + "/a.txt", "hello");
            File.WriteAllText(dir + "/b.txt", "bye");
            string uri = "content://local-provider" + dir;

            var run = Run.Start("025", new string[0], Settings(),
                Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'local-provider'}\"")
                + Message("Query", "\"data={'Uri':'" + uri + "'}\"")
                + Message("CopyTo", "\"data={'Sources':['" + dir + "/a.txt'],'TargetUri':'" + uri + "/out'}\"")
                + Message("Delete", "\"data={'Uri':'" + uri + "/b.txt'}\"")
                + Message("GetResponseInfo", "\"requestID={'ID':'3'}\"")
                + Message("CancelRequest", "\"requestID=[{'ID':'9'}]\""));

            Assert.Contains("rpc: CoSSIPCPort Query requestID={\"ID\":\"1\"}", run.Out);
            Assert.Contains("[\"File\",\"5\",\"a.txt\",\"" + dir + "/a.txt\"]", run.Out);
            Assert.Equal("hello", File.ReadAllText(dir + "/out/a.txt"));
            Assert.False(File.Exists(dir + "/b.txt"));
            Assert.Contains("rpc: CoSSIPCPort GetResponseInfo data={\"RequestID\":\"3\",\"ErrorType\":0", run.Out);
            Assert.Contains("rpc: CoSSIPCPort CancelRequest exception=", run.Out);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EventsReachTheRegisteredListener()
        {
            var run = Run.Start("025", new string[0], Settings(),
                Message("SetUserConfigurationInfo", "\"data={'ContentProviderID':'local-provider'}\"")
                + Message("Query", "\"data={'Uri':'content://local-provider/home/owner/share'}\"")
                + "package update com.quavilor.tv.coss.provider.local\nuntil messagetype=ContentSharingFrameworkEvent\n");

            Assert.Contains("rpc-event: CoSSIPCPort messagetype=ContentProviderEvent done-args={\"ID\":\"local-provider\",\"EventType\":0", run.Out);
            Assert.Contains("rpc-event: CoSSIPCPort messagetype=Request done-args={\"RequestID\":\"1\"", run.Out);
            Assert.Contains("rpc-event: CoSSIPCPort done-args=[{\"ID\":\"local-provider\"", run.Out);
            Assert.Contains("messagetype=ContentSharingFrameworkEvent", run.Out);
        }
    }
}
