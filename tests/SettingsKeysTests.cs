/*
 * Starts several home programs with setting lines from Settings. It checks through launch lines,
 * the order of log lines and the home's SQLite database that they act on those keys. The class is
 * in the HomeSidebarDB collection, so xUnit runs it serially with other classes in that collection
 * instead of in parallel. CoBATests.Home returns the home directory path that the database and
 * file paths are concatenated onto directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings keys that the home programs read through 125's CommonConfig under the
    /// names of FSConfigAdapter.Keys.cs: the terms agreement (StartUpState), the home app's id
    /// (MAIN_LAUNCHER_APPID, AppIdChangeHistory), the page and show status the launcher row
    /// follows (CLOUD_ROW, CLOUD_SOURCE) and the PIP main/sub (MULTIVIEW_PIP_MAIN_SUB).
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class SettingsKeysTests
    {
        /// <summary>
        /// The list always starts with the app id, the factory and service reset counts and the
        /// first-screen type, then appends the extra lines in the order given.
        /// </summary>
        static List<string> Settings(string appId, params string[] more)
        {
            var list = new List<string> { "appid=" + appId, "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1", "db/first_screen/type=com.quavilor.tv.csfs" };
            list.AddRange(more);
            return list;
        }

        [Fact]
        public void OKOnAnArtworkOfTheArtHomeOpensItInTheArtAppOnceTheTermsAreAgreed()
        {
            string home = CoBATests.Home("com.quavilor.tv.home.art", true);
            string root = Run.NewRoot();
            string artApp = Path.Combine(root, "org.tizen.art-app");
            Directory.CreateDirectory(artApp + "/shared/trusted");
            // A small file whose only job is to exist at the path the tile's image_path names.
            File.WriteAllBytes(root + "/art.png", new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            string tile = "{\"tile_id\":\"1\",\"title\":\"Water Lilies\",\"image_path\":\"" + root + "/art.png\",\"type\":\"STATIC_IMAGE\","
                + "\"deep_link_info\":{\"deep_link_mode\":\"deeplink\",\"deep_link_command\":\"fullscreen\",\"deep_link_type\":\"art\",\"deep_link_id\":\"SAM-S10000001\"}}";
            // The art app's home data file: a leading line, a JSON row with one section holding
            // the tile, and a closing EOFCOBA line.
            File.WriteAllText(artApp + "/shared/trusted/homeDataDB.txt.1", "1\n{\"rows\":[{\"row_id\":\"row_art\",\"position\":0,\"property\":\"ArtAppLayer\","
                + "\"sections\":[{\"section_id\":\"mine\",\"title\":\"My Collection\",\"tiles\":[" + tile + "]}]}]}\nEOFCOBA\n");
            var settings = Settings("com.quavilor.tv.home.art", "com.quavilor/featureconf/frame_tv=true", "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree=1",
                "app.org.tizen.art-app.package=org.tizen.art-app", "package.org.tizen.art-app.path=" + artApp);
            // Install returns setting lines for the packaged CompArt.dll, added after the base
            // ones.
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.art", QuickSettingsHost.Package(root, "com.quavilor.tv.coba.art", new[] { "CompArt.dll" })));

            const string artwork = "d/art.category.content.artpreview@minetile_1";
            // Runs beside the blocking Run.Start. It polls the home's database read-only until the
            // artwork component has a UID, then selects it, giving up after 60 seconds.
            var selected = Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline)
                {
                    try
                    {
                        using var db = new SQLiteConnection(home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                        int uid = db.ExecuteScalar<int>("SELECT UID FROM TableEntity WHERE componentID = ?", artwork);
                        // A positive UID is taken as the row having appeared.
                        if (uid > 0)
                        {
                            // Waits a further 1.5 s after the row appears before selecting.
                            Thread.Sleep(1500);
                            QuickSettingsHost.Select(artwork, uid, home);
                            return;
                        }
                    }
                    catch (SQLiteException)
                    {
                    }
                    // A SQLiteException, for example while the database or table does not exist
                    // yet, is swallowed, and polling retries every 300 ms.
                    Thread.Sleep(300);
                }
            });
            var run = Run.Start("139", new string[0], settings.ToArray(), "wait 22000\nquit\n");
            // Wait rethrows any failure of the poll. If the row never appears the task simply ends
            // and the asserts below fail.
            selected.Wait();

            Assert.Contains("launch: org.tizen.art-app http://tizen.org/appcontrol/operation/default deeplink=", run.Out);
            // The deep_link_id from the tile must appear in the launch's deeplink payload.
            Assert.Contains("\"id\": \"SAM-S10000001\"", run.Out);
        }

        [Fact]
        public void TheMediaHomesLiveTVAndTVKeyRelaunchesOpenTheHomeApp()
        {
            CoBATests.Home("com.quavilor.tv.home.media", true);

            // Two app controls are sent half a second apart. Each must be relayed as a launch of
            // the app named by db/first_screen/type in Settings, with the same extra data.
            var run = Run.Start("141", new string[0], Settings("com.quavilor.tv.home.media").ToArray(),
                "wait 1000\nappcontrol livetv_enable=show\nwait 500\nappcontrol tvkey=add tvkey_uuid=u1\nwait 500\nquit\n");

            Assert.Contains("launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default livetv_enable=show", run.Out);
            Assert.Contains("launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default tvkey=add tvkey_uuid=u1", run.Out);
        }

        [Fact]
        public void TheSidebarOpensTheHomeAppForBixby()
        {
            CoBATests.Home("com.quavilor.tv.home.sidebar", true);

            // The caller line and the message on the voice port together request that the
            // first-screen app be opened.
            var run = Run.Start("142", new string[0], Settings("com.quavilor.tv.home.sidebar", "caller=org.tizen.voice-client").ToArray(),
                "wait 1000\nmessage bixby actionId=tvLauncher.Open item=com.quavilor.tv.csfs action=open\nwait 1000\nquit\n");

            Assert.Contains("launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default", run.Out);
        }

        [Fact]
        public void AnAppAddedToTheMediaHomeWhileItsPageShowsGoesIntoTheLauncherRow()
        {
            string home = CoBATests.Home("com.quavilor.tv.home.media", true);
            string root = Run.NewRoot();
            // The current page and the full show status make the media category the visible page
            // when the add request arrives.
            var settings = Settings("com.quavilor.tv.home.media", "memory/eden/current_page=d/media.category", "memory/eden/show_status=full",
                "app.com.example.weather.package=com.example.weather");
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.home", QuickSettingsHost.Package(root, "com.quavilor.tv.coba.home", new[] { "CompHome.dll" })));

            // Waits 6 s before the add-to-home request, then 3 s before quitting and reading the
            // database.
            var run = Run.Start("141", new string[0], settings.ToArray(),
                "wait 6000\nappcontrol addToHomeType=app addToHomeId=com.example.weather\nwait 3000\nquit\n");

            using var db = new SQLiteConnection(home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
            // Joins each component to its parent through parentUID, so the query yields the parent
            // of the weather app's component.
            Assert.Equal("d/launcher.layer", db.ExecuteScalar<string>("SELECT p.componentID FROM TableEntity c JOIN TableEntity p ON c.parentUID = p.UID WHERE c.componentID = ?",
                "d/webapp@com.example.weather"));
        }

        [Fact]
        public void MultiScreenWipesItsDataWhenThePIPMainAndSubChange()
        {
            string home = CoBATests.Home("com.quavilor.tv.multiscreen", true);
            Directory.CreateDirectory("/home/owner/share");
            File.WriteAllText(home + "shared/trusted/notes.txt", "n");

            // pip_main_sub starts at 1. After 13 s the script sets it to 0, which is the change
            // under test.
            var run = Run.Start("151", new string[0], new[] { "appid=com.quavilor.tv.multiscreen", "com.quavilor/featureconf/multiview.support=true", "memory/multiscreen/pip_main_sub=1" },
                "wait 13000\nsetting memory/multiscreen/pip_main_sub=0\nwait 1000\nquit\n");

            // IndexOf gives -1 when a line is missing. change > 0 therefore requires the reset
            // line, and the delete line must come after it.
            int change = run.Err.IndexOf("OnFirstScreenReset:[0]");
            Assert.True(change > 0 && run.Err.IndexOf("Delete " + home + "shared/trusted/notes.txt") > change, run.Err);
            // Besides the log line, the file must actually be gone.
            Assert.False(File.Exists(home + "shared/trusted/notes.txt"));
        }
    }
}
