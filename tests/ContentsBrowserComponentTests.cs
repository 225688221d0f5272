using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;
using Row = Tests.QuickSettingsHost.EntityRow;

namespace Tests
{
    /// <summary>
    /// The contents browser (055, CompContentsBrowser.dll) installed as a component
    /// package and created by the example host (examples/197_ComponentHost) as its d/media.category
    /// layer. It asks the content server (the SAF REST plug-in's stand-in, answering from
    /// tests/data/contentsbrowser_home.json) for the home rows and hands each row to the DH category
    /// component (010) through the preview data: continue watching (its items from the Seal server's
    /// stand-in, tests/data/contentsbrowser_continue.json), a TV Plus live row (its channel known to
    /// the tuner, tests/data/contentsbrowser_channels.json) and a row of programs. The home UI's
    /// choice of a tile (over the view-DB plug-in's socket) resumes the watched film, tunes the TV
    /// Plus channel or launches the program's app.
    /// </summary>
    public class ContentsBrowserComponentTests
    {
        const string Host = "examples/197_ComponentHost";
        const string Package = "com.quavilor.tv.coba.componenthost.contentsbrowser";
        const string HostHome = "/home/owner/apps_rw/" + Package + "/";

        static List<Row> Entities(string like)
        {
            try
            {
                using var db = new SQLiteConnection(HostHome + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                return db.Query<Row>("SELECT UID, componentID, UIJson FROM TableEntity WHERE componentID LIKE ? ORDER BY UID", like);
            }
            catch (SQLiteException)
            {
                return new List<Row>();
            }
        }

        /// <summary>The settings that install a component package whose folder holds the DLLs at <paramref name="folder"/>.</summary>
        static IEnumerable<string> Install(string package, string folder, params string[] dlls)
            => QuickSettingsHost.Install(package, QuickSettingsHost.Package(Run.NewRoot(), package, folder, dlls));

        static string Title(Row row) => (string)JObject.Parse(row.UIJson)["title"];

        [Fact]
        public void ContentsBrowserShowsTheServerRowsAndOkTunesOrLaunches()
        {
            if (Directory.Exists(HostHome))
            {
                Directory.Delete(HostHome, true);
            }
            var settings = new List<string> { "appid=" + Package };
            settings.AddRange(Install("com.quavilor.tv.ContentsBrowser", "shared/res", "CompContentsBrowser.dll"));
            settings.AddRange(Install("com.quavilor.tv.coba.dhcategory", "shared/res", "CompDHCategory.dll"));
            settings.AddRange(Install("com.quavilor.tv.SAFCommonPlugin", "shared/lib/netcoreapp2.0", "RestPlugin.dll", "TuneUtilPlugin.dll"));
            settings.AddRange(new[]
            {
                // A US TV (the server's rows are offered there) with the disclaimer agreed (the SDK
                // emulator's default agreement), on the network, TV Plus on.
                "db/comss/infolinkversion=T-INFOLINK2023-1020",
                "db/comss/countrycode=US",
                "db/sdk/emulator=1",
                "db/UB/reset=1",
                "network.type=Ethernet",
                "network.state=Connected",
                "db/mw/number_of_virtualservices=1",
                "tuner.channels=" + Path.Combine(Run.Repo, "tests", "data", "contentsbrowser_channels.json"),
                "restplugin.welrolor/service/v3/home=" + Path.Combine(Run.Repo, "tests", "data", "contentsbrowser_home.json"),
                "seal.EBHelper.GetItems=" + Path.Combine(Run.Repo, "tests", "data", "contentsbrowser_continue.json"),
                // The movie app's store id.
                "store.3201907018807.appid=com.example.movies",
            });

            List<Row> rows = null, tiles = null;
            var ui = Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(45);
                while (DateTime.UtcNow < deadline && Entities("d/dhcategory.layer.tile@%").Count < 4)
                {
                    Thread.Sleep(500);
                }
                Thread.Sleep(1500);
                rows = Entities("d/dhcategory@%");
                tiles = Entities("d/dhcategory.layer.tile@%");
                foreach (var tile in tiles.Take(3))
                {
                    QuickSettingsHost.Select(tile.componentID, tile.UID, HostHome);
                    Thread.Sleep(1500);
                }
            });
            // The last tile chosen is the movie's.
            var run = Run.Start(Host, new[] { "items=d/media.category", "package=" + Package }, settings.ToArray(), "until PayLoad={\"values\":\"{\\\"id\\\":\\\"space\nquit\n", timeoutMs: 90000);
            ui.Wait(1000);

            Assert.Contains("rest: GET welrolor/service/v3/home?", run.Out);
            // The server's three rows come after the live-TV row, then the options row.
            Assert.Equal(new[] { "d/dhcategory@WelrolorCategory_GROUP_ID_ONNOW", "d/dhcategory@WelrolorCategory_GROUP_ID_CW", "d/dhcategory@WelrolorCategory_G_TVPLUS", "d/dhcategory@WelrolorCategory_G_MOVIES", "d/dhcategory@WelrolorCategory_GROUP_ID_OPTIONS" },
                rows.Select(r => r.componentID).ToArray());
            Assert.Equal("River Song", (string)JObject.Parse(tiles[0].UIJson)["content_detail"]["content_title"]);
            Assert.Equal(new[] { "Cooking Live", "Space Trip", "Ocean Deep" }, tiles.Skip(1).Take(3).Select(Title).ToArray());
            Assert.Equal("TVPLUS_TUNE", (string)JObject.Parse(tiles[1].UIJson)["action_type"]);
            // OK on the watched film resumes it in its app; on the TV Plus tile it tunes the channel
            // (the tuner's service 5001); on the movie, its app opens it.
            Assert.Contains("launch: com.example.movies http://tizen.org/appcontrol/operation/default CallerId=" + Package + " PayLoad={\"values\":\"{\\\"id\\\":\\\"river\\\",\\\"resume\\\":1200}\"}", run.Out);
            Assert.Contains("tvservice: SetTVPlusChannel 5001", run.Out);
            Assert.Contains("launch: com.example.movies http://tizen.org/appcontrol/operation/default CallerId=" + Package + " PayLoad={\"values\":\"{\\\"id\\\":\\\"space\\\"}\"}", run.Out);
        }

        [Fact]
        public void ContentsBrowserShowsARowWithoutNoUpdate()
        {
            if (Directory.Exists(HostHome))
            {
                Directory.Delete(HostHome, true);
            }
            // The movies row comes without its no_update field.
            var home = JObject.Parse(File.ReadAllText(Path.Combine(Run.Repo, "tests", "data", "contentsbrowser_home.json")));
            ((JObject)home["rsp"]["payload"]["groups"][2]).Remove("no_update");
            string homeFile = Path.Combine(Run.NewRoot(), "home.json");
            File.WriteAllText(homeFile, home.ToString());
            var settings = new List<string> { "appid=" + Package };
            settings.AddRange(Install("com.quavilor.tv.ContentsBrowser", "shared/res", "CompContentsBrowser.dll"));
            settings.AddRange(Install("com.quavilor.tv.coba.dhcategory", "shared/res", "CompDHCategory.dll"));
            settings.AddRange(Install("com.quavilor.tv.SAFCommonPlugin", "shared/lib/netcoreapp2.0", "RestPlugin.dll", "TuneUtilPlugin.dll"));
            settings.AddRange(new[]
            {
                "db/comss/infolinkversion=T-INFOLINK2023-1020",
                "db/comss/countrycode=US",
                "db/sdk/emulator=1",
                "db/UB/reset=1",
                "network.type=Ethernet",
                "network.state=Connected",
                "db/mw/number_of_virtualservices=1",
                "tuner.channels=" + Path.Combine(Run.Repo, "tests", "data", "contentsbrowser_channels.json"),
                "restplugin.welrolor/service/v3/home=" + homeFile,
                "seal.EBHelper.GetItems=" + Path.Combine(Run.Repo, "tests", "data", "contentsbrowser_continue.json"),
            });

            var run = Run.Start(Host, new[] { "items=d/media.category", "package=" + Package }, settings.ToArray(), "until [CBHome] category count\nwait 5000\nquit\n", timeoutMs: 60000);

            Assert.Contains("rest: GET welrolor/service/v3/home?", run.Out);
            Assert.Contains("d/dhcategory@WelrolorCategory_G_MOVIES", Entities("d/dhcategory@%").Select(r => r.componentID));
        }
    }
}
