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
    /// The quick-settings host (examples/011_QuickSettingsHost: a first screen with the settings
    /// root s/setting and the hotel mobile connection tile, over the view-DB plug-in 147) with the
    /// component packages installed as a TV installs them: each package's Comp*.dll under its
    /// shared/res, its app marked support-fs-external-component. The view DB is the host's
    /// /home/owner/apps_rw/com.quavilor.tv.quicksettings/shared/trusted/sqlite.db.
    /// </summary>
    public static class QuickSettingsHost
    {
        public const string Part = "examples/011_QuickSettingsHost";
        public const string Home = "/home/owner/apps_rw/com.quavilor.tv.quicksettings/";
        const string Marked = "http://developer.quavilor.com/tizen/metadata/support-fs-external-component";

        /// <summary>A component package folder holding the DLLs (from out/) and extra files (name, bytes) in its shared/res.</summary>
        public static string Package(string root, string name, string[] dlls, params (string name, byte[] bytes)[] files)
            => Package(root, name, "shared/res", dlls, files);

        /// <summary>The same with the DLLs in another folder of the package (a SAF plug-in's shared/lib/netcoreapp2.0).</summary>
        public static string Package(string root, string name, string folder, string[] dlls, params (string name, byte[] bytes)[] files)
        {
            string res = Path.Combine(root, name, folder);
            Directory.CreateDirectory(res);
            foreach (var dll in dlls)
            {
                File.CreateSymbolicLink(Path.Combine(res, dll), Path.Combine(AppContext.BaseDirectory, dll));
            }
            foreach (var file in files)
            {
                File.WriteAllBytes(Path.Combine(res, file.name), file.bytes);
            }
            return Path.Combine(root, name);
        }

        /// <summary>The settings that install the package (its app named as the package) at path, marked or not.</summary>
        public static IEnumerable<string> Install(string package, string path, bool marked = true)
        {
            yield return "app." + package + ".package=" + package;
            yield return "app." + package + ".metadata." + Marked + "=" + (marked ? "true" : "false");
            yield return "package." + package + ".path=" + path;
        }

        public static void CleanHome()
        {
            if (Directory.Exists(Home))
            {
                Directory.Delete(Home, true);
            }
            Directory.CreateDirectory(Home + "data");
            Directory.CreateDirectory(Home + "shared/trusted");
            // The hotel setting list that a clone restore saved for the sidebar replaces the layer's own list.
            if (File.Exists(SidebarSettingLayerCache))
            {
                File.Delete(SidebarSettingLayerCache);
            }
        }

        const string SidebarSettingLayerCache = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/data/.hotelSettingLayerCache";

        /// <summary>The view DB's entity of a component (UIJson, elementIndex, elementCount); null while it is not there.</summary>
        public static (JObject ui, int index, int count, int uid)? Entity(string componentId)
        {
            try
            {
                using var db = new SQLiteConnection(Home + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
                var row = db.Query<EntityRow>("SELECT UID, UIJson, elementIndex, elementCount FROM TableEntity WHERE componentID = ?", componentId);
                return row.Count == 0 ? null : (JObject.Parse(row[0].UIJson), row[0].elementIndex, row[0].elementCount, row[0].UID);
            }
            catch (SQLiteException)
            {
                return null;
            }
        }

        public class EntityRow
        {
            public int UID { get; set; }
            public string componentID { get; set; }
            public string UIJson { get; set; }
            public int elementIndex { get; set; }
            public int elementCount { get; set; }
        }

        /// <summary>Selects a component's tile as the home UI does: a SELECT of its entity to the plug-in's home.sock (of this host, or of the host at home).</summary>
        public static void Select(string componentId, int uid, string home = Home)
        {
            using var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            socket.Connect(new UnixDomainSocketEndPoint(home + "shared/trusted/home.sock"));
            socket.Send(Encoding.ASCII.GetBytes("{\"eventType\":\"SELECT\",\"uid\":\"" + uid + "\",\"componentId\":\"" + componentId + "\",\"remoteType\":\"0\"}"));
            socket.Shutdown(SocketShutdown.Send);
        }
    }

    [CollectionDefinition("QuickSettingsHost", DisableParallelization = true)]
    public class QuickSettingsHostCollection
    {
    }

    /// <summary>
    /// One run of the host on a game-screen Smart Monitor of a hotel (the packages of 013 with 011,
    /// 021 and 022 installed): the tiles are read from the view DB once the layer shows them, then
    /// each is selected in turn.
    /// </summary>
    public sealed class QuickSettingsRun
    {
        public readonly Dictionary<string, (JObject ui, int index, int count, int uid)?> Shown = new Dictionary<string, (JObject, int, int, int)?>();
        public readonly Run Run;

        static readonly string[] Tiles =
        {
            "s/setting.layer.picturemode", "s/setting.layer.network", "s/setting.layer.screenratio",
            "s/hotel.setting.layer.widegameview", "d/mobileconnection",
        };

        public QuickSettingsRun()
        {
            string root = Tests.Run.NewRoot();
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.quicksettings",
                // A Smart Monitor that is a game screen with the ultra-wide game view, of a hotel
                // with the mobile connection guide.
                "com.quavilor/featureconf/product.smart_monitor_feature_support=true",
                "com.quavilor/featureconf/product.is_game_screen_monitor=true",
                "com.quavilor/featureconf/setting.menuitem.game.ultrawide_game_view_support=true",
                "com.quavilor/featureconf/ep_coba_hotel.mobile_connection_guide_support=true",
                "com.quavilor/featureconf/ai_tech.support=off",
                "com.quavilor/featureconf/product.motion_plus_supported=true",
                "com.quavilor/featureconf/network.menuitem.wifi_support=true",
                // The panel offers Dynamic, Standard and Movie; Standard is on. Game mode is on.
                "avoc.picturemodes=65536,65537,65538",
                "avoc.picturemode=65537",
                "avoc.gamemode=AVOCEX_GAME_ON",
                // A wireless network with Wi-Fi off.
                "db/menu/network/network_type=Wireless",
                "db/wifi/enabled=0",
                // The TV viewer shows the input 19: HDMI1 as the setting components count, a PC.
                "memory/tv-viewer/viewer_state=resume",
                "tv.source=19",
                "sourcelist=[{\"sourceType\":19,\"editName\":\"\",\"detectedName\":\"PC\"}]",
            };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.ep.coba.hotel", QuickSettingsHost.Package(root, "hotel", new[] { "CompHotel.dll" })));
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.setting.networksettings", QuickSettingsHost.Package(root, "network", new[] { "CompSettingnetworksettings.dll" })));
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.setting.screenratio", QuickSettingsHost.Package(root, "screenratio", new[] { "CompSettingScreenRatio.dll" })));
            QuickSettingsHost.CleanHome();

            var ui = Task.Run(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(90);
                while (DateTime.UtcNow < deadline && Array.Exists(Tiles, t => QuickSettingsHost.Entity(t) == null))
                {
                    Thread.Sleep(300);
                }
                Thread.Sleep(2000);
                foreach (var tile in Tiles)
                {
                    Shown[tile] = QuickSettingsHost.Entity(tile);
                }
                foreach (var tile in Tiles)
                {
                    if (Shown[tile] != null)
                    {
                        QuickSettingsHost.Select(tile, Shown[tile].Value.uid);
                        Thread.Sleep(1500);
                    }
                }
            });
            // The mobile connection tile is chosen last.
            Run = Tests.Run.Start(QuickSettingsHost.Part, new string[0], settings.ToArray(), "until launch: com.quavilor.ep.hotel-popup\nquit\n", root);
            ui.Wait(1000);
        }
    }

    [Collection("QuickSettingsHost")]
    public class SettingComponentsTests : IClassFixture<QuickSettingsRun>
    {
        readonly QuickSettingsRun run;

        public SettingComponentsTests(QuickSettingsRun run)
        {
            this.run = run;
        }

        [Fact]
        public void PictureModeShowsTheOfferedModesAtTheCurrentOneAndTheSelectSetsTheNext()
        {
            var tile = run.Shown["s/setting.layer.picturemode"].Value;

            Assert.Equal("SID_PICTURE_MODE", (string)tile.ui["title"]);
            Assert.Equal((3, 1), (tile.count, tile.index));
            Assert.Contains("avoc: SetPictureMode Movie", run.Run.Out);
        }

        [Fact]
        public void NetworkShowsWiFiOffAndTheSelectTurnsWiFiOn()
        {
            var tile = run.Shown["s/setting.layer.network"].Value;

            Assert.Equal("COM_WI_FI", (string)tile.ui["title"]);
            Assert.Equal("SID_OFF", (string)tile.ui["subtitle"]);
            Assert.Contains("setting: db/wifi/enabled=1", run.Run.Out);
        }

        [Fact]
        public void ScreenRatioShowsEnabledOnAPCInGameModeAndTheSelectOpensTheGameBarsRatioPopup()
        {
            var tile = run.Shown["s/setting.layer.screenratio"].Value;

            Assert.Equal("COM_MTR_SID_PBP_SCREEN_RATIO", (string)tile.ui["subtitle"]);
            Assert.False((bool)tile.ui["extension"]["dim"]);
            Assert.Contains("launch: com.quavilor.tv.gamebar http://tizen.org/appcontrol/operation/default mode=srpopup", run.Run.Out);
        }

        [Fact]
        public void WideGameViewShowsOffAndTheSelectTurnsItOnForTheHDMIInput()
        {
            var tile = run.Shown["s/hotel.setting.layer.widegameview"].Value;

            Assert.Equal("TV_SID_EDEN_STATUS_OFF", (string)tile.ui["subtitle"]);
            Assert.Contains("avoc: SetWideGaming AvocInputHDMI1 1", run.Run.Out);
        }

        [Fact]
        public void MobileConnectionTileOpensTheHotelPopupsGuide()
        {
            var tile = run.Shown["d/mobileconnection"].Value;

            Assert.Equal("WebAppLauncher", (string)tile.ui["type"]);
            Assert.Contains("launch: com.quavilor.ep.hotel-popup http://tizen.org/appcontrol/operation/default caller_app=com.quavilor.tv.quicksettings", run.Run.Out);
            Assert.Contains("popuptype=MobileConnectionGuide", run.Run.Out);
        }
    }
}
