using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The live-TV row (035 with 013, built into CompHotel.dll and registered by
    /// 013's factory on a B2B TV) installed as a component package and created by the example host
    /// (examples/197_ComponentHost): the row lists its recommended PIG layer from the TV Plus
    /// sections of the preview data, the layer its channels, and the recent PIG the channel on air
    /// (the tuner's current service with its programme); OK on a channel reaches its tile, which
    /// leaves the tuning to the home UI's view plug-in (116's TuneManager; this host has none).
    /// </summary>
    [Collection("LiveTVRowComponent")]
    public class LiveTVRowComponentTests
    {
        const string Package = "com.quavilor.tv.coba.componenthost.livetv";
        const string Home = "/home/owner/apps_rw/" + Package + "/";

        public class Row
        {
            public int UID { get; set; }
            public string componentID { get; set; }
            public string parentID { get; set; }
            public string UIJson { get; set; }
        }

        /// <summary>The host's view-DB entities by "parent&gt;component" id: UID and UIJson.</summary>
        static Dictionary<string, (int uid, JObject ui)> Entities()
        {
            var result = new Dictionary<string, (int, JObject)>();
            try
            {
                using var db = new SQLiteConnection(Home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                foreach (var row in db.Query<Row>("SELECT e.UID, e.componentID, p.componentID AS parentID, e.UIJson FROM TableEntity e LEFT JOIN TableEntity p ON p.UID = e.parentUID"))
                {
                    result[row.parentID + ">" + row.componentID] = (row.UID, string.IsNullOrEmpty(row.UIJson) ? new JObject() : JObject.Parse(row.UIJson));
                }
            }
            catch (SQLiteException)
            {
            }
            return result;
        }

        [Fact]
        public void TheLiveTVRowShowsTheRecommendedChannelsAndOkReachesTheChosenOne()
        {
            if (Directory.Exists(Home))
            {
                Directory.Delete(Home, true);
            }
            Directory.CreateDirectory(Home + "data");
            Directory.CreateDirectory(Home + "shared/trusted");
            // The recent PIG shows once the DVB data were reset once (the layer's check_reset file).
            File.WriteAllText(Home + "data/check_reset", "");

            // The TV Plus section SEC1 with two channels of the tuner (service ids 1001, 1002).
            using (var db = new SQLiteConnection(Home + "data/coba.db"))
            {
                db.Execute("CREATE TABLE preview ( Id TEXT UNIQUE, Parent TEXT, Childs TEXT, Data TEXT, PRIMARY KEY('Id'))");
                db.Execute("INSERT INTO preview VALUES ('tvplus', '', 'SEC1', '{}')");
                db.Execute("INSERT INTO preview VALUES ('SEC1', 'tvplus', 'T1,T2', ?)", "{\"title\":\"Recommended channels\",\"position\":\"1\"}");
                foreach (var (tile, title, channel, serviceId) in new[] { ("T1", "Evening News", "News 7", "1001"), ("T2", "Cup Final", "Sports 9", "1002") })
                {
                    var data = new JObject
                    {
                        { "title", title }, { "subtitle", channel }, { "action_type", "TUNER_REQUEST" },
                        { "action_play_url", new JObject { { "serviceId", serviceId } }.ToString() },
                        { "extension", new JObject { { "display_from", "0" }, { "display_until", "4102444800" } } },
                    };
                    db.Execute("INSERT INTO preview VALUES (?, 'SEC1', '', ?)", tile, data.ToString());
                }
            }

            string root = Run.NewRoot();
            string channels = Path.Combine(root, "channels.json");
            File.WriteAllText(channels, "[{\"service_id\":1001,\"channel_type\":2,\"major\":7,\"minor\":1,\"name\":\"News 7\"},{\"service_id\":1002,\"channel_type\":2,\"major\":9,\"minor\":0,\"name\":\"Sports 9\"}]");
            Directory.CreateDirectory(Path.Combine(root, "shared", "res"));
            File.CreateSymbolicLink(Path.Combine(root, "shared", "res", "CompHotel.dll"), Path.Combine(AppContext.BaseDirectory, "CompHotel.dll"));
            var settings = new[]
            {
                "appid=" + Package,
                "app.com.quavilor.ep.coba.hotel.package=com.quavilor.ep.coba.hotel",
                "app.com.quavilor.ep.coba.hotel.metadata.http://developer.quavilor.com/tizen/metadata/support-fs-external-component=true",
                "package.com.quavilor.ep.coba.hotel.path=" + root,
                // A B2B TV (013's factory then registers the live-TV row) that shows two TV Plus contents.
                "com.quavilor/featureconf/product.b2b_option_support=true",
                "db/eden/tvplus_number_of_content=2",
                "tuner.channels=" + channels,
                // The TV with a tuner shows News 7 (its programme Evening News); the home shows the media category.
                "com.quavilor/featureconf/product.connectivity.rf_tuner_support=true",
                "tv.source=0",
                "tuner.current=1001",
                "hybridcast.program.1001.title=Evening News",
                "memory/volt/firstscreen_state=1",
                // (the US setting layer list of the host's system layer needs it)
                "com.quavilor/featureconf/ai_tech.support=off",
            };

            // The home UI chooses the first channel once it is shown.
            const string tile1 = "s/livetv.pig_layer@Recommended.SEC1>s/livetv.recommended_pig@T1";
            var shown = Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && !Entities().ContainsKey(tile1))
                {
                    Thread.Sleep(300);
                }
                Thread.Sleep(1000);
                var entities = Entities();
                if (entities.TryGetValue(tile1, out var tile))
                {
                    using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                    socket.Connect(new UnixDomainSocketEndPoint(Home + "shared/trusted/home.sock"));
                    socket.Send(Encoding.ASCII.GetBytes("{\"eventType\":\"SELECT\",\"uid\":\"" + tile.uid + "\",\"componentId\":\"s/livetv.recommended_pig@T1\",\"remoteType\":\"0\"}"));
                    socket.Shutdown(SocketShutdown.Send);
                }
                return entities;
            });
            var run = Run.Start("examples/197_ComponentHost", new[] { "items=s/livetv.row@OnNow", "package=" + Package }, settings, "wait 20000\nquit\n");
            var shownEntities = shown.Result;

            Assert.Equal("onnow01", (string)shownEntities["s/firstscreen>s/livetv.row@OnNow"].ui["extension"]["layer_style"]);
            Assert.Equal("Recommended channels", (string)shownEntities["s/livetv.row@OnNow>s/livetv.pig_layer@Recommended.SEC1"].ui["title"]);
            var chosen = shownEntities[tile1].ui;
            Assert.Equal("HomeVideoPreview", (string)chosen["type"]);
            Assert.Equal("Evening News", (string)chosen["title"]);
            Assert.Equal("News 7", (string)chosen["subtitle"]);
            Assert.True(shownEntities.ContainsKey("s/livetv.pig_layer@Recommended.SEC1>s/livetv.recommended_pig@T2"));
            // The recent PIG as the run left it (it is filled on its own thread).
            var recent = Entities()["s/livetv.pig_layer@Recent>s/livetv.recent_pig@Recent"].ui;
            Assert.Equal("Evening News", (string)recent["title"]);
            Assert.Equal("7 News 7", (string)recent["subtitle"]);
            Assert.True((bool)recent["extension"]["is_recent"]);
            Assert.Contains("OnSelected ID:s/livetv.recommended_pig@T1", run.Err);
            Assert.DoesNotContain("launch: org.tizen.tv-viewer", run.Out);
        }
    }

    [CollectionDefinition("LiveTVRowComponent")]
    public class LiveTVRowComponentCollection
    {
    }
}
