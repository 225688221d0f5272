using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The universal remote's function layer (023's CompSourceFuncLayer with its tiles
    /// CompSourceFunction, CompSource.dll) under a Blu-ray player that the universal remote
    /// controls on HDMI 1, created by the example host (examples/197_ComponentHost) in the source
    /// menu: the player's tile holds the BD function layer, which shows the functions the
    /// player's key map supports (its disc tray, not its tools); OK on the disc tray sends the
    /// open/close key to the player.
    /// </summary>
    public class SourceFunctionLayerTests
    {
        const string Host = "examples/197_ComponentHost";
        const string Package = "com.quavilor.tv.coba.componenthost.mbr";
        const string HostHome = "/home/owner/apps_rw/" + Package + "/";

        /// <summary>
        /// An MBR activity as the universal remote's service reports it: its index, mode, video
        /// source (HDMI 1 is 19), first and second device types, and the keys of each device's
        /// 80-key map.
        /// </summary>
        static JObject Activity(int index, int mode, int videoSource, int firstDevice, int secondDevice, int[] firstKeys, int[] secondKeys) => new JObject
        {
            { "activityindex", index }, { "ActivityMode", mode }, { "VideoSource", videoSource },
            { "First Device Type", firstDevice }, { "Second Device Type", secondDevice }, { "First MBR Setting Method", 0 }, { "Second MBR Setting Method", 0 },
            { "Activity Name", "Activity " + index }, { "First Brand", "First Co" }, { "Second Brand", "Second Co" }, { "Codeset For First", "F1" }, { "Codeset For Second", "S1" },
            { "Supported Key Map For First Index", new JArray(Enumerable.Range(0, 80).Select(i => new JObject { { "Supported Key Map For First", firstKeys.Contains(i) } })) },
            { "Supported Key Map For Second Index", new JArray(Enumerable.Range(0, 80).Select(i => new JObject { { "Supported Key Map For Second", secondKeys.Contains(i) } })) },
        };

        /// <summary>
        /// The host with the source package, the sources (the source list's JSON) and their MBR
        /// activities: once each parent entity has children in the view DB, chosen's tile is
        /// selected (OK). The host's run and the children of each parent.
        /// </summary>
        static (Run run, Dictionary<string, List<QuickSettingsHost.EntityRow>> children) Show(string sources, JObject[] activities, string[] parents,
            Func<Dictionary<string, List<QuickSettingsHost.EntityRow>>, QuickSettingsHost.EntityRow> chosen)
        {
            if (Directory.Exists(HostHome))
            {
                Directory.Delete(HostHome, true);
            }
            // The universal remote's service is up.
            Directory.CreateDirectory("/run/user/5001");
            File.WriteAllText("/run/user/5001/mbr_service_ready", "");
            string root = Run.NewRoot();
            string file = Path.Combine(root, "mbr.json");
            File.WriteAllText(file, new JObject { { "Activity Number", activities.Length }, { "ActivityNum Index", new JArray(activities) } }.ToString());
            var settings = new List<string>
            {
                "appid=" + Package,
                "sourcelist=[{\"sourceType\":0,\"detectedName\":\"TV\",\"connectionState\":true}," + sources + "]",
                "tv.source=0",
                "mbr.activityinfo=" + file,
            };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.source", QuickSettingsHost.Package(root, "source", new[] { "CompSource.dll" })));

            var shown = Task.Run(() =>
            {
                var children = new Dictionary<string, List<QuickSettingsHost.EntityRow>>();
                var deadline = DateTime.UtcNow.AddSeconds(40);
                while (DateTime.UtcNow < deadline)
                {
                    try
                    {
                        using var db = new SQLiteConnection(HostHome + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                        foreach (var parent in parents)
                        {
                            children[parent] = db.Query<QuickSettingsHost.EntityRow>("SELECT e.UID, e.componentID, e.UIJson FROM TableEntity e JOIN TableEntity p ON p.UID = e.parentUID WHERE p.componentID = ?", parent);
                        }
                        if (parents.All(parent => children[parent].Count > 0))
                        {
                            Thread.Sleep(1500);
                            var tile = chosen(children);
                            QuickSettingsHost.Select(tile.componentID, tile.UID, HostHome);
                            break;
                        }
                    }
                    catch (SQLiteException)
                    {
                    }
                    Thread.Sleep(300);
                }
                return children;
            });
            var run = Run.Start(Host, new[] { "items=s/source", "package=" + Package }, settings.ToArray(), "wait 20000\nquit\n", root);
            return (run, shown.Result);
        }

        /// <summary>The functions of a layer's tiles (s/source.function@&lt;function&gt;), each once.</summary>
        static string[] Functions(Dictionary<string, List<QuickSettingsHost.EntityRow>> children, string layer)
            => children.TryGetValue(layer, out var rows) ? rows.Select(t => t.componentID.Substring("s/source.function@".Length)).Distinct().ToArray() : new string[0];

        [Fact]
        public void TheBluRayPlayersFunctionLayerShowsItsSupportedKeysAndOkSendsTheKey()
        {
            // The player's MBR activity 0 on HDMI 1 (video source 19), a Blu-ray activity (mode 4):
            // of its 80 keys only the open/close key (16) is supported.
            var (run, children) = Show("{\"sourceType\":19,\"detectedName\":\"Blu-ray\",\"mbrActivityIndex\":0,\"connectionState\":true}",
                new[] { Activity(0, 4, 19, 0, 0, new[] { 16 }, new int[0]) },
                new[] { "s/source.func_layer@BD", "s/source.layer.hdmi@HDMI1/0" }, tiles => tiles["s/source.func_layer@BD"][0]);

            Assert.Contains("s/source.func_layer@BD", children["s/source.layer.hdmi@HDMI1/0"].Select(l => l.componentID));
            Assert.Equal(new[] { "DiskTray" }, Functions(children, "s/source.func_layer@BD"));
            Assert.Equal("COM_BDP_SID_OPEN_CLOSE_RAY", (string)JObject.Parse(children["s/source.func_layer@BD"][0].UIJson)["title"]);
            // The open/close key (16) to the player's device of activity 0.
            Assert.Contains("mbr: key 16 0 0", run.Out);
        }

        /// <summary>
        /// A set-top box (activity 0 on HDMI 1, mode 1), a home theatre (activity 1 on
        /// HDMI 2, mode 5, home cinema) and a DVD player (activity 2 on HDMI 3, mode 3), each with
        /// other keys in its second device's map: each function layer shows the keys of its first
        /// device's map, the map the source manager's mode (STB, HomeCinema, DVDs) gives it; OK on
        /// the home theatre's sound mode sends the key to its first device (type 2).
        /// </summary>
        [Fact]
        public void AnStbAHomeTheatreAndADvdPlayerShowTheKeysOfTheirDevicesMapAndOkSendsToThatDevice()
        {
            // Record 5; tools 13, source 15, disc tray 16, sound mode 17.
            string[] layers = { "s/source.func_layer@STB", "s/source.func_layer@HTS", "s/source.func_layer@BD" };
            var (run, children) = Show("{\"sourceType\":19,\"detectedName\":\"Cable box\",\"mbrActivityIndex\":0,\"connectionState\":true},"
                    + "{\"sourceType\":20,\"detectedName\":\"Home theatre\",\"mbrActivityIndex\":1,\"connectionState\":true},{\"sourceType\":21,\"detectedName\":\"DVD\",\"mbrActivityIndex\":2,\"connectionState\":true}",
                new[]
                {
                    Activity(0, 1, 19, 1, 1, new[] { 5 }, new[] { 13 }),
                    Activity(1, 5, 20, 2, 1, new[] { 13, 15, 17 }, new[] { 16 }),
                    Activity(2, 3, 21, 3, 1, new[] { 16 }, new[] { 13 }),
                },
                layers, tiles => tiles[layers[1]].First(t => t.componentID == "s/source.function@SoundMode"));

            Assert.Equal(new[] { "Record" }, Functions(children, layers[0]));
            Assert.Equal(new[] { "Source", "SoundMode", "Tools" }, Functions(children, layers[1]));
            Assert.Equal(new[] { "DiskTray" }, Functions(children, layers[2]));
            // The sound mode key (17) to the home theatre's first device (type 2) of activity 1.
            Assert.Contains("mbr: key 17 2 1", run.Out);
        }
    }
}
