/*
 * Starts the media home (141) on an emptied app folder with a one-channel tuner list, a source
 * list of the tuner and an HDMI player, a B2B flag and the hotel and new-home packages, while a
 * background task watches the home's view database. The task polls until three live-TV tiles exist
 * or 60 s pass, pauses, selects the RF tile by its UID and returns the tiles it read. The launcher
 * script adds the RF and HDMI1 sources to home and keeps the run alive long enough for the poll.
 * The assertions check each tile's UI JSON and the viewer launch that the selection printed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The live-TV launcher tiles (035's CompLiveTV, s/livetv, built into CompHotel.dll and
    /// registered by 013's factory on a B2B TV) in the media home (141) with the hotel and new-home
    /// (CompHome.dll, the media category's launcher row) packages installed: the home's launcher
    /// list (TV Plus from the virtual services, the tuner and a Blu-ray player behind HDMI 1 added
    /// to home) comes out as tiles in its view DB with their source, title and icon; OK on the TV
    /// tile launches the TV viewer on the tuner's source.
    /// </summary>
    [Collection("MediaHome")]
    public class LiveTVLauncherTests
    {
        const string Home = "/home/owner/apps_rw/com.quavilor.tv.home.media/";

        /// <summary>
        /// Snapshot of the live-TV tiles: opens the view database read-only, keeps rows whose
        /// componentID starts with s/livetv@ and parses each UIJson. A SQLiteException, as when the
        /// database does not exist yet, is swallowed and whatever was read so far is returned, so
        /// the poller treats a missing database as zero tiles rather than as a failure.
        /// </summary>
        static Dictionary<string, (int uid, JObject ui)> Tiles()
        {
            var result = new Dictionary<string, (int, JObject)>();
            try
            {
                using var db = new SQLiteConnection(Home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                foreach (var row in db.Query<QuickSettingsHost.EntityRow>("SELECT UID, componentID, UIJson FROM TableEntity WHERE componentID LIKE 's/livetv@%'"))
                {
                    // Keyed by component id, so a repeated id keeps the last row's UID and JSON.
                    result[row.componentID] = (row.UID, JObject.Parse(row.UIJson));
                }
            }
            catch (SQLiteException)
            {
            }
            return result;
        }

        [Fact]
        public void TheMediaHomeShowsTheLiveTVTilesAndOkOnTheTVTileTunesIt()
        {
            // Removes the previous run's folder first, because a view database left from an
            // earlier run could satisfy the poll before this run has written anything.
            if (Directory.Exists(Home))
            {
                Directory.Delete(Home, true);
            }
            Directory.CreateDirectory(Home + "data");
            Directory.CreateDirectory(Home + "shared/trusted");
            string root = Run.NewRoot();
            string channels = Path.Combine(root, "channels.json");
            // The tuner's single channel, service 1001, handed to the run through the
            // tuner.channels setting.
            File.WriteAllText(channels, "[{\"service_id\":1001,\"channel_type\":2,\"major\":7,\"minor\":1,\"name\":\"News 7\"}]");
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.home.media",
                "db/factory/factory_reset_count=3",
                "db/factory/service_reset_count=1",
                "com.quavilor/featureconf/product.b2b_option_support=true",
                "db/mw/number_of_virtualservices=1",
                "tuner.channels=" + channels,
                "sourcelist=[{\"sourceType\":0,\"detectedName\":\"TV\",\"connectionState\":true},{\"sourceType\":19,\"detectedName\":\"Blu-ray\",\"iconPath\":\"/icons/bd.png\",\"launcherFocusedIconPath\":\"/icons/bd_logo.png\",\"mbrActivityIndex\":0,\"connectionState\":true}]",
            };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.ep.coba.hotel", QuickSettingsHost.Package(root, "hotel", new[] { "CompHotel.dll" })));
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.newhome", QuickSettingsHost.Package(root, "newhome", new[] { "CompHome.dll" })));

            var shown = Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                // Three tiles are expected: the virtual service, the tuner (RF) and the HDMI1
                // player. After 60 s the loop ends anyway, and the dictionary lookups below then
                // fail.
                while (DateTime.UtcNow < deadline && Tiles().Count < 3)
                {
                    Thread.Sleep(300);
                }
                // The snapshot used for the assertions is taken 1.5 s after the count first
                // reached three, not at that poll.
                Thread.Sleep(1500);
                var tiles = Tiles();
                if (tiles.TryGetValue("s/livetv@RF", out var tv))
                {
                    // The RF tile is selected only when it exists; without it no viewer launch is
                    // printed and the last assertion fails.
                    QuickSettingsHost.Select("s/livetv@RF", tv.uid, Home);
                }
                return tiles;
            });
            var run = Run.Start("141", new string[0], settings.ToArray(),
                "wait 1000\nappcontrol addToHomeType=source addToHomeId=s/livetv@RF|s/livetv@HDMI1/0 addToHomeFrom=InitialLaunch\nwait 16000\nquit\n", root);
            // Blocks until the poller returns; a tile that never appeared makes the indexers below
            // throw KeyNotFoundException.
            var shownTiles = shown.Result;

            Assert.Equal("TVPlus", (string)shownTiles["s/livetv@TVPLUS"].ui["source"]);
            Assert.Equal("RF", (string)shownTiles["s/livetv@RF"].ui["source"]);
            var bluray = shownTiles["s/livetv@HDMI1/0"].ui;
            Assert.Equal("HDMI", (string)bluray["source"]);
            Assert.Equal("Blu-ray", (string)bluray["title"]);
            // The focused icon comes from the source's launcherFocusedIconPath, not from its
            // iconPath.
            Assert.Equal("/icons/bd_logo.png", (string)bluray["focused_icon"]);
            Assert.Equal("IconTitleLauncher", (string)bluray["type"]);
            Assert.Equal("TV_SID_EDEN_LIVE_TV", (string)shownTiles["s/livetv@RF"].ui["title"]);
            // change_source=0 matches the tuner's sourceType 0 in the source list; this launch
            // follows from selecting the RF tile.
            Assert.Contains("launch: org.tizen.tv-viewer http://tizen.org/appcontrol/operation/default change_source=0 sourceName=COM_SID_TV sourceIcon=", run.Out);
        }
    }
}
