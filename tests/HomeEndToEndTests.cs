using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// End to end: the sidebar (142) and the art home (139, with the lifestyle
    /// components CompArt.dll installed) write their view DBs; the art home keeps running while the
    /// home UI (034) shows the art category's page through the page plug-in (036). Right (to the
    /// banner row), Down (into the artworks' list) and Right move the focus to the second artwork,
    /// OK sends the selection over the art home's socket, and the art home's component opens the
    /// artwork in the photo player.
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class HomeEndToEndTests
    {
        const string Apps = "/home/owner/apps_rw/";

        internal static bool Has(string package, string component)
        {
            try
            {
                using var db = new SQLiteConnection(Apps + package + "/shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                return db.ExecuteScalar<int>("SELECT count(*) FROM TableEntity WHERE componentID = ?", component) > 0;
            }
            catch (SQLiteException)
            {
                return false;
            }
        }

        /// <summary>A program through the launcher that runs until its standard input ends.</summary>
        internal static Process Start(string part, List<string> settings)
        {
            string root = Run.NewRoot();
            File.WriteAllLines(root + "/settings.txt", settings);
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "Launcher.dll"), "--settings", root + "/settings.txt", "--root", root, part })
            {
                psi.ArgumentList.Add(a);
            }
            return Process.Start(psi);
        }

        [Fact]
        public void TheHomeShowsTheArtHomesTilesMovesTheFocusAndOKOpensTheArtworkInTheArtHome()
        {
            foreach (var package in new[] { "com.quavilor.tv.home.art", "com.quavilor.tv.home.sidebar", "com.quavilor.tv.csfs" })
            {
                if (Directory.Exists(Apps + package))
                {
                    Directory.Delete(Apps + package, true);
                }
                Directory.CreateDirectory(Apps + package + "/data");
                Directory.CreateDirectory(Apps + package + "/shared/trusted");
            }
            File.Delete("/tmp/firstscreen_done");
            // The window manager is ready (the home waits for it).
            File.WriteAllText("/run/.wm_ready", "");
            string root = Run.NewRoot();
            string artApp = Path.Combine(root, "org.tizen.art-app");
            Directory.CreateDirectory(artApp + "/shared/trusted");
            File.WriteAllBytes(root + "/art.png", new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            string Tile(string id, string title) => "{\"tile_id\":\"" + id + "\",\"title\":\"" + title + "\",\"image_path\":\"" + root + "/art.png\",\"type\":\"STATIC_IMAGE\","
                + "\"deep_link_info\":{\"deep_link_mode\":\"Image\",\"deep_link_id\":\"" + root + "/" + title + ".png\"}}";
            File.WriteAllText(artApp + "/shared/trusted/homeDataDB.txt.1", "1\n{\"rows\":[{\"row_id\":\"row_banner\",\"position\":0,\"property\":\"BannerLayer\",\"sections\":"
                + "[{\"section_id\":\"banner\",\"tiles\":[" + Tile("1", "Spring") + "]}]},{\"row_id\":\"row_art\",\"position\":1,\"property\":\"ArtAppLayer\",\"sections\":"
                + "[{\"section_id\":\"mine\",\"title\":\"My Collection\",\"tiles\":[" + Tile("1", "Lilies") + "," + Tile("2", "Sunflowers") + "]}]}]}\nEOFCOBA\n");
            var art = QuickSettingsHost.Install("com.quavilor.tv.coba.art", QuickSettingsHost.Package(root, "com.quavilor.tv.coba.art", new[] { "CompArt.dll" }));
            var common = new List<string> { "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1", "com.quavilor/featureconf/frame_tv=true" };
            common.AddRange(art);
            var artSettings = new List<string>(common)
            {
                "appid=com.quavilor.tv.home.art", "db/first_screen/type=com.quavilor.tv.csfs",
                "app.org.tizen.art-app.package=org.tizen.art-app", "package.org.tizen.art-app.path=" + artApp,
                "app.org.tizen.photo-player-tv.package=org.tizen.photo-player-tv",
            };
            var sidebarSettings = new List<string>(common) { "appid=com.quavilor.tv.home.sidebar" };

            // The art home runs until its input ends (after the home UI's run).
            using var artHome = Start("139", artSettings);
            var artOut = artHome.StandardOutput.ReadToEndAsync();
            var artErr = artHome.StandardError.ReadToEndAsync();
            var sidebar = Task.Run(() => Run.Start("142", new string[0], sidebarSettings.ToArray(), "wait 14000\nquit\n"));
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline && !(Has("com.quavilor.tv.home.art", "d/art.category.content.artpreview@minetile_2") && Has("com.quavilor.tv.home.sidebar", "d/art.category")))
            {
                Thread.Sleep(300);
            }
            Thread.Sleep(1500);

            // The window manager is ready (the home waits for it).
            File.WriteAllText("/run/.wm_ready", "");
            var home = Run.Start("034", new string[0], new[]
            {
                "appid=com.quavilor.tv.csfs", "memory/eden/home_sidebar_ready=1",
                "app.com.quavilor.tv.csfs.metadata.http://developer.quavilor.com/tizen/metadata/support-view-plugin=true",
                "package.com.quavilor.tv.csfs.sharedres=" + AppContext.BaseDirectory,
            }, "wait 10000\nkey Return\nwait 6000\ndump\nkey Right\nwait 300\nkey Down\nwait 300\nkey Right\nwait 500\ndump\nkey Return\nwait 2000\nquit\n");
            artHome.StandardInput.Close();
            artHome.WaitForExit(30000);
            sidebar.Wait();

            string[] dumps = home.Out.Split("Window size=");
            Assert.True(dumps.Length == 3, home.Out + home.Err);
            int page = dumps[1].IndexOf("Layout \"MultiMediaLayer\"");
            Assert.True(page > 0 && dumps[1].IndexOf("text=\"Lilies\"") > page && dumps[1].IndexOf("text=\"Sunflowers\"") > page, home.Out + artErr.Result);
            Assert.True(Regex.IsMatch(dumps[2], "FSNList [^\n]*\\[focused\\](\n .*)*text=\"My Collection\""), dumps[2]);
            string launch = "launch: org.tizen.photo-player-tv http://tizen.org/appcontrol/operation/default uri=" + root + "/Sunflowers.png";
            Assert.Single(artOut.Result.Split('\n'), line => line.StartsWith(launch));
        }

        /// <summary>
        /// The view DB's change notice. The media home (141, with the home components
        /// CompHome.dll) runs beside the home UI (034), the two sharing their RPC stubs; an app added
        /// to the media home's launcher row changes its DB, whose notice (the changed entities in
        /// BinaryFormatter form) reaches the home UI, which adds the app's tile to its row.
        /// </summary>
        [Fact]
        public void AnAppAddedToTheMediaHomeWhileTheHomeUIRunsIsAddedToItsLauncherRowThere()
        {
            foreach (var package in new[] { "com.quavilor.tv.home.media", "com.quavilor.tv.home.sidebar", "com.quavilor.tv.csfs" })
            {
                CoBATests.Home(package, true);
            }
            File.WriteAllText("/run/.wm_ready", "");
            string root = Run.NewRoot();
            string shared = "rpc.shared=" + Path.Combine(root, "rpc");
            var common = new List<string> { "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1", "db/first_screen/type=com.quavilor.tv.csfs" };
            var mediaSettings = new List<string>(common)
            {
                "appid=com.quavilor.tv.home.media", shared, "app.com.example.weather.package=com.example.weather",
                "memory/eden/current_page=d/media.category", "memory/eden/share_firstscreen_done=1", "memory/volt/smarthub_reset_state=1",
            };
            mediaSettings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.home", QuickSettingsHost.Package(root, "com.quavilor.tv.coba.home", new[] { "CompHome.dll" })));
            var sidebar = Task.Run(() => Run.Start("142", new string[0], new List<string>(common) { "appid=com.quavilor.tv.home.sidebar" }.ToArray(), "wait 10000\nquit\n"));

            using var media = Start("141", mediaSettings);
            var mediaErr = new StringBuilder();
            media.ErrorDataReceived += (s, e) => { lock (mediaErr) { mediaErr.AppendLine(e.Data); } };
            media.BeginErrorReadLine();
            var mediaOut = media.StandardOutput.ReadToEndAsync();
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline && !(Has("com.quavilor.tv.home.media", "d/launcher.layer") && Has("com.quavilor.tv.home.sidebar", "d/media.category")))
            {
                Thread.Sleep(300);
            }

            var home = Task.Run(() => Run.Start("034", new string[0], new[]
            {
                "appid=com.quavilor.tv.csfs", "memory/eden/home_sidebar_ready=1", shared,
                "app.com.quavilor.tv.csfs.metadata.http://developer.quavilor.com/tizen/metadata/support-view-plugin=true",
                "package.com.quavilor.tv.csfs.sharedres=" + AppContext.BaseDirectory,
            }, "wait 30000\nquit\n"));
            // The media home's view DB reaches the home UI's stub once the home UI listens.
            deadline = DateTime.UtcNow.AddSeconds(40);
            while (DateTime.UtcNow < deadline && !mediaErr.ToString().Contains("DGB IPCProxy OnConnected"))
            {
                Thread.Sleep(300);
            }
            Thread.Sleep(2000);
            media.StandardInput.WriteLine("appcontrol default addToHomeType=app addToHomeId=com.example.weather");
            media.StandardInput.Close();
            var shown = home.Result;
            media.WaitForExit(30000);
            sidebar.Wait();

            Assert.Matches("\\[Notified UID\\(\\d+\\):\\w+\\] EntityUID\\(\\d+\\), ElementCount\\(1\\), UIJson\\(\\{\"stored_id\":\"com.example.weather\"", shown.Err);
            Assert.Contains("AddViewModel [d/launcher.layer] - [d/webapp@com.example.weather]", shown.Err);
        }
    }
}
