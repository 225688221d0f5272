using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Adding an app to the home while the home UI (034) shows another category or is
    /// hidden. The category program asks the home UI for its category's page (RequestLoadPage); the
    /// home UI shows it (BACK_TO_ROOT_PAGE) and, once it is the current page, tells the program
    /// (REQUEST_LOAD_RESP, LOADED), whose core then adds the app. The programs share their RPC stubs
    /// (rpc.shared), as the README starts them.
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class AddToHomeTests
    {
        const string Apps = "/home/owner/apps_rw/";

        /// <summary>A program through the launcher that takes commands while it runs; its output and log as one text.</summary>
        sealed class Live : IDisposable
        {
            readonly Process process;
            readonly StringBuilder text = new StringBuilder();

            public Live(string part, List<string> settings)
            {
                process = HomeEndToEndTests.Start(part, settings);
                process.OutputDataReceived += (s, e) => { lock (text) { text.AppendLine(e.Data); } };
                process.ErrorDataReceived += (s, e) => { lock (text) { text.AppendLine(e.Data); } };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }

            public string Text
            {
                get { lock (text) { return text.ToString(); } }
            }

            public void Send(string line) => process.StandardInput.WriteLine(line);

            public void Dispose()
            {
                try
                {
                    process.StandardInput.WriteLine("quit");
                    process.StandardInput.Close();
                }
                catch (IOException)
                {
                }
                if (!process.WaitForExit(30000))
                {
                    process.Kill(true);
                }
                process.Dispose();
            }
        }

        static bool Until(Func<bool> done, int seconds = 40)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }
                Thread.Sleep(300);
            }
            return true;
        }

        /// <summary>Whether the program's view DB holds the component under the parent.</summary>
        static bool Holds(string package, string parent, string component)
        {
            return HomeAppsMobileComponentTests.Entities(Apps + package + "/").ContainsKey(parent + ">" + component);
        }

        /// <summary>
        /// Fresh homes; the settings of the sidebar (with the art and new-home components), the media
        /// home (the new-home components) and the home UI, the first two with two store apps.
        /// </summary>
        static (List<string> sidebar, List<string> media, List<string> homeUI) Settings()
        {
            foreach (var package in new[] { "com.quavilor.tv.home.media", "com.quavilor.tv.home.sidebar", "com.quavilor.tv.csfs", "com.quavilor.tv.home.art" })
            {
                CoBATests.Home(package, true);
            }
            File.WriteAllText("/run/.wm_ready", "");
            string root = Run.NewRoot();
            string shared = "rpc.shared=" + Path.Combine(root, "rpc");
            Directory.CreateDirectory(root + "/icons");
            var common = new List<string>
            {
                "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1", "db/first_screen/type=com.quavilor.tv.csfs", shared,
                "memory/eden/share_firstscreen_done=1", "memory/volt/smarthub_reset_state=1",
                "store.3201000000077.appid=com.example.cooking", "store.3201000000077.icondir=" + root + "/icons/",
                "store.3201000000088.appid=com.example.news", "store.3201000000088.icondir=" + root + "/icons/",
            };
            common.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.home", QuickSettingsHost.Package(root, "com.quavilor.tv.coba.home", new[] { "CompHome.dll" })));
            var sidebar = new List<string>(common) { "appid=com.quavilor.tv.home.sidebar", "com.quavilor/featureconf/frame_tv=true" };
            sidebar.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.art", QuickSettingsHost.Package(root, "com.quavilor.tv.coba.art", new[] { "CompArt.dll" })));
            var media = new List<string>(common) { "appid=com.quavilor.tv.home.media", "memory/eden/current_page=d/art.category" };
            var homeUI = new List<string>
            {
                "appid=com.quavilor.tv.csfs", "memory/eden/home_sidebar_ready=1", shared,
                "app.com.quavilor.tv.csfs.metadata.http://developer.quavilor.com/tizen/metadata/support-view-plugin=true",
                "package.com.quavilor.tv.csfs.sharedres=" + AppContext.BaseDirectory,
            };
            return (sidebar, media, homeUI);
        }

        [Fact]
        public void TwoStoreAppsAddedWhileTheHomeUIShowsTheArtPageAndThenIsHiddenEndInTheMediaLauncherRow()
        {
            var (sidebarSettings, mediaSettings, homeSettings) = Settings();
            var sidebar = Task.Run(() => Run.Start("142", new string[0], sidebarSettings.ToArray(), "wait 12000\nquit\n"));
            using var media = new Live("141", mediaSettings);
            Assert.True(Until(() => HomeEndToEndTests.Has("com.quavilor.tv.home.media", "d/launcher.layer") && HomeEndToEndTests.Has("com.quavilor.tv.home.sidebar", "d/art.category"), 60), media.Text);

            using var home = new Live("034", homeSettings);
            Assert.True(Until(() => home.Text.Contains("event=SetFocusToSideBar"), 60), home.Text);
            home.Send("key Return");
            Assert.True(Until(() => home.Text.Contains("Select Tile = d/art.category")), home.Text);
            media.Send("appcontrol default addToHomeType=app addToHomeId=3201000000077");
            Assert.True(Until(() => Holds("com.quavilor.tv.home.media", "d/launcher.layer", "d/webapp@3201000000077")), media.Text);

            home.Send("pause");
            Assert.True(Until(() => home.Text.Contains("NUIApp._OnPause - END")), home.Text);
            media.Send("appcontrol default addToHomeType=app addToHomeId=3201000000088");
            Assert.True(Until(() => Holds("com.quavilor.tv.home.media", "d/launcher.layer", "d/webapp@3201000000088")), media.Text);
            Assert.Equal(2, Regex.Matches(media.Text, "Receive BPIEvent param: REQUEST_LOAD_RESP").Count);
            sidebar.Wait();
        }

        /// <summary>
        /// The sidebar's appId launches the hidden home UI by the first screen's app id
        /// and asks it for the media page; the app is added once the page is loaded.
        /// </summary>
        [Fact]
        public void TheSidebarsAppIdLaunchesTheHiddenHomeUIByItsAppIdAndIsAddedOnceTheMediaPageIsLoaded()
        {
            var (sidebarSettings, _, homeSettings) = Settings();
            using var sidebar = new Live("142", sidebarSettings);
            Assert.True(Until(() => sidebar.Text.Contains("setting: memory/eden/home_sidebar_ready=1"), 60), sidebar.Text);
            using var home = new Live("034", homeSettings);
            Assert.True(Until(() => home.Text.Contains("event=SetFocusToSideBar"), 60), home.Text);
            home.Send("pause");
            Assert.True(Until(() => home.Text.Contains("NUIApp._OnPause - END")), home.Text);

            sidebar.Send("setting memory/volt/firstscreen_state=0");
            sidebar.Send("appcontrol default appId=3201000000077");
            Assert.True(Until(() => sidebar.Text.Contains("------------- AddToHome -------------")), sidebar.Text);
            Assert.Contains("launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default switch_page=d/media.category", sidebar.Text);
            Assert.Matches("Receive BPIEvent param: LOADED[\\s\\S]*------------- AddToHome -------------[\\s\\S]*id: 3201000000077", sidebar.Text);
        }

        /// <summary>
        /// The home UI started again after its first screen was done (/tmp/firstscreen_done, as after
        /// an auto start) goes back to the sidebar's default category: its page is shown.
        /// </summary>
        [Fact]
        public void TheHomeUIStartedAgainShowsTheSidebarsDefaultCategory()
        {
            var (sidebarSettings, mediaSettings, homeSettings) = Settings();
            mediaSettings.Remove("memory/eden/current_page=d/art.category");
            var sidebar = Task.Run(() => Run.Start("142", new string[0], sidebarSettings.ToArray(), "wait 12000\nquit\n"));
            Run.Start("141", new string[0], mediaSettings.ToArray(), "wait 12000\nquit\n");
            sidebar.Wait();
            File.WriteAllText("/tmp/firstscreen_done", "");
            try
            {
                var home = Run.Start("034", new string[0], homeSettings.ToArray(), "wait 10000\ndump\nquit\n");

                Assert.Matches("event=BACK_TO_ROOT_PAGE[\\s\\S]*Select Tile = d/media.category", home.Err);
                Assert.Contains("Layout \"MultiMediaLayer\"", home.Out);
            }
            finally
            {
                File.Delete("/tmp/firstscreen_done");
            }
        }
    }
}
