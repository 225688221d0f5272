/*
 * Each test either runs the view plug-in host example on tile JSON files written under a fresh
 * root, or calls the plug-in library directly. Host runs get their app and package layout from
 * Settings and their tile files from Tiles. They are then checked through the host's stdout: its
 * create, update, destroy, launch, verify and tvservice lines, and the window dumps that each
 * start with "Window size=". The direct tests cover the version manager, the manager's
 * Verification, the page manager and the plug-in file scan, which need no host run.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.TV.Service.ViewPlugin;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The view plug-ins, loaded and driven by the host example (examples/ViewPluginHost)
    /// as the home's presentation does, and the manager's lookup rules.
    /// </summary>
    public class ViewPluginTests
    {
        /// <summary>
        /// The metadata key that Settings sets to true for the mvicon app, beside a sharedres that
        /// points at the build output.
        /// </summary>
        const string Key = "http://developer.quavilor.com/tizen/metadata/support-view-plugin";

        /// <summary>The host's settings: one app whose package's shared/res is the built output (all ViewPlugin*.dll), the hotel app's package beside it.</summary>
        internal static string[] Settings(string root)
        {
            // The test's build directory. Both the host's and the mvicon package's sharedres point
            // here, so the host's ViewPlugin*.dll files are the ones this test project built.
            string output = AppContext.BaseDirectory;
            string hotel = Path.Combine(root, "hotelfs");
            Directory.CreateDirectory(Path.Combine(hotel, "shared"));
            // The hotel package is given by a package path, not a sharedres, so its shared/res is
            // a symbolic link to the build output. Its shared folder is created first because the
            // link is made inside it.
            Directory.CreateSymbolicLink(Path.Combine(hotel, "shared", "res"), output);
            // Each entry is a key=value setting for the host run, and tests append their own
            // entries to this array with Concat.
            return new[]
            {
                "appid=com.quavilor.tv.viewpluginhost",
                "package.com.quavilor.tv.viewpluginhost.sharedres=" + output,
                "app.com.quavilor.tv.coba.mvicon.package=com.quavilor.tv.coba.mvicon",
                "app.com.quavilor.tv.coba.mvicon.metadata." + Key + "=true",
                "package.com.quavilor.tv.coba.mvicon.sharedres=" + output,
                "package.com.quavilor.ep.hotelfs.path=" + hotel,
                "com.quavilor/featureconf/digitalbutler.support=true",
                "db/comss/countrycode=US",
                "db/comss/infolinkversion=T-INFOLINK2023-1010",
            };
        }

        /// <summary>
        /// Writes the JSON to root/name, replacing any earlier file of that name, and returns the
        /// full path. The path then goes into the host's "tiles=" argument or an "appcontrol
        /// default tiles=" update.
        /// </summary>
        static string Tiles(string root, string name, string json)
        {
            string file = Path.Combine(root, name);
            File.WriteAllText(file, json);
            return file;
        }

        [Fact]
        public void LoaderFindsEachPluginDllAndVerifiesItsTileTypes()
        {
            // A fresh root per test, so the tile files and the hotel link of one test never meet
            // another's.
            string root = Run.NewRoot();
            // One tile for each plug-in tile type to check, plus NoSuchPreview, for which no
            // plug-in exists.
            string tiles = Tiles(root, "tiles.json", @"[
                { ""id"": ""a@1"", ""element"": { ""type"": ""MVSetupPreview"" } },
                { ""id"": ""b@1"", ""element"": { ""type"": ""VPLifestyleOptionCard"" } },
                { ""id"": ""c@1"", ""element"": { ""type"": ""VPCBSearchShortcut"" } },
                { ""id"": ""d@1"", ""element"": { ""type"": ""DBDevice"" } },
                { ""id"": ""e@1"", ""element"": { ""type"": ""HotelHomeViews"", ""extra_data"": { ""type"": ""HotelHomeViews"", ""welcome_text"": ""Room 301"" } } },
                { ""id"": ""g@1"", ""element"": { ""type"": ""CustomTVTile"", ""title"": ""PC"" } },
                { ""id"": ""f@1"", ""element"": { ""type"": ""NoSuchPreview"" } } ]");
            // The script only quits, so the run's output holds no more than what the host prints
            // while loading and verifying the tiles.
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root), "quit\n", root);

            // Each of the six known types must report "yes".
            foreach (var type in new[] { "MVSetupPreview", "VPLifestyleOptionCard", "VPCBSearchShortcut", "DBDevice", "HotelHomeViews", "CustomTVTile" })
            {
                Assert.Contains("verify: " + type + " yes", run.Out);
            }
            // An unknown type is reported as "no" and does not stop the other tiles from loading.
            Assert.Contains("verify: NoSuchPreview no", run.Out);
        }

        [Fact]
        public void TileIsCreatedFocusedSelectedUpdatedAndDestroyed()
        {
            string root = Run.NewRoot();
            // The setup tile carries a launch id and a button text. The option card carries
            // separate unfocused and focused icons, so the dumps show which of the two tiles has
            // the focus.
            string tiles = Tiles(root, "tiles.json", @"[
                { ""id"": ""setup@1"", ""launch"": ""com.quavilor.tv.iot-dashboard"",
                  ""element"": { ""type"": ""MVSetupPreview"", ""title"": ""SmartThings"", ""subtitle"": ""Set up"", ""extra_data"": { ""btn_text"": ""Start"" } } },
                { ""id"": ""option@1"",
                  ""element"": { ""type"": ""VPLifestyleOptionCard"", ""lf_unfocused_icon"": ""/res/n.png"", ""lf_focused_icon"": ""/res/f.png"" } } ]");
            // The update names only setup@1 and changes its subtitle.
            string update = Tiles(root, "update.json", @"[
                { ""id"": ""setup@1"", ""element"": { ""type"": ""MVSetupPreview"", ""title"": ""SmartThings"", ""subtitle"": ""3 devices found"" } } ]");
            // Return acts on the first tile, which has the focus, and launches the setup tile's
            // app. The first dump is taken with focus there and the second after Right moves it to
            // the option card. The third dump follows the update and the destroy.
            string input = "wait 200\nkey Return\ndump\nkey Right\ndump\n"
                + "appcontrol default tiles=" + update + "\nappcontrol default destroy=option@1\ndump\nquit\n";
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root), input, root);
            // Split puts the output before the first dump in dumps[0], so the three dumps are
            // dumps[1] to dumps[3].
            string[] dumps = run.Out.Split("Window size=");

            Assert.Contains("launch: com.quavilor.tv.iot-dashboard", run.Out);
            Assert.Contains("text=\"Set up\"", dumps[1]);
            // The option card shows its unfocused icon while the setup tile holds the focus.
            Assert.Contains("image=\"/res/n.png\"", dumps[1]);
            // After Right the option card has the focus, so its focused icon is drawn.
            Assert.Contains("image=\"/res/f.png\"", dumps[2]);
            Assert.Contains("text=\"3 devices found\"", dumps[3]);
            // The destroyed card's id must be gone from the dump taken after the destroy.
            Assert.DoesNotContain("option@1", dumps[3]);
            Assert.Contains("destroy: option@1", run.Out);
        }

        [Fact]
        public void ASceneThatFailsAfterOkShowsItsFailureToast()
        {
            string root = Run.NewRoot();
            // Builds a DBScene tile that is not running. Whatever result holds is appended inside
            // the element, so the update can add the failure marker and its message.
            string Scene(string result) => @"[ { ""id"": ""scene@1"", ""element"": { ""type"": ""DBScene"", ""title"": ""Movie time"", ""iconImageUrl"": ""/res/scene.png"", ""runningState"": false" + result + " } } ]";
            string tiles = Tiles(root, "tiles.json", Scene(""));
            // The message's {0} is expected to be filled with the scene's title: "{0} could not
            // run" becomes "Movie time could not run".
            string update = Tiles(root, "update.json", Scene(@", ""marker"": ""fail"", ""info"": ""{0} could not run"""));
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root), "wait 200\nkey Return\nappcontrol default tiles=" + update + "\ndump\nquit\n", root);

            Assert.Contains("text=\"Movie time could not run\"", run.Out);
        }

        [Fact]
        public void ASavedMultiViewTileWithoutSavedDataIsCreatedAndTakesTheFocus()
        {
            string root = Run.NewRoot();
            // The saved tile has no extra_data at all, so it carries no saved layout.
            string tiles = Tiles(root, "tiles.json", @"[
                { ""id"": ""saved@1"", ""element"": { ""type"": ""MVSavedPreview"", ""title"": ""My layout"" } } ]");
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root), "wait 200\nquit\n", root);

            Assert.Contains("create: saved@1 MVSavedPreview", run.Out);
            // Creating such a tile must not throw, so the error stream must hold no
            // NullReferenceException.
            Assert.DoesNotContain("NullReferenceException", run.Err);
        }

        [Fact]
        public void ASavedThreeScreenTileKeepsItsLargeZoneAloneInItsColumn()
        {
            string root = Run.NewRoot();
            // Builds a saved tile with the given layout id and three apps whose icons are
            // /res/<id>1.png to /res/<id>3.png. This lets the dump show in which column each
            // zone's icon is drawn.
            string Saved(string id, string layout) => @"{ ""id"": """ + id + @""", ""element"": { ""type"": ""MVSavedPreview"", ""title"": ""My layout"", ""extra_data"": { ""saved_data"": { ""name"": ""My layout"", ""LayoutId"": """ + layout
                + @""", ""applist"": [ { ""iconurl"": ""/res/" + id + @"1.png"" }, { ""iconurl"": ""/res/" + id + @"2.png"" }, { ""iconurl"": ""/res/" + id + @"3.png"" } ] } } } }";
            string tiles = Tiles(root, "tiles.json", "[" + Saved("even", "L_Screen3_EVEN_LLL") + "," + Saved("reverse", "L_Screen3_DEFAULT_REVERSE_LLL") + "]");
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root), "wait 300\ndump\nquit\n", root);
            // Each substring runs from the view's name to the end of the output, so IndexOf finds
            // the first "RightLayout" that comes after that view's name.
            string even = run.Out.Substring(run.Out.IndexOf("FluxView \"even\"")), reverse = run.Out.Substring(run.Out.IndexOf("FluxView \"reverse\""));

            // Even: the large zone 1 alone on the left, zones 2 and 3 on the right; reversed: zones 1 and 2 on the left, the large zone 3 on the right.
            Assert.True(even.IndexOf("/res/even2.png") > even.IndexOf("\"RightLayout\""));
            // In the reversed layout zone 2 comes before the right column, so it sits in the left
            // column with zone 1.
            Assert.True(reverse.IndexOf("/res/reverse2.png") < reverse.IndexOf("\"RightLayout\""));
        }

        [Fact]
        public void NewestVersionOfAClassWinsAndUnknownTypesAreNotVerified()
        {
            // A version manager that stands alone, so this test shares no state with the host
            // runs.
            var vvm = new ViewPluginVersionManager();
            DelegateFork older = (parent, id) => null;
            DelegateFork newer = (parent, id) => null;
            Assert.True(vvm.Add("Card", new ViewPluginAgent(older, 2), "old"));
            // The same class added again with version 5 after version 2 is accepted, and the later
            // one is what Data and Doxygen return.
            Assert.True(vvm.Add("Card", new ViewPluginAgent(newer, 5), "new"));
            // An empty class name is rejected whatever its version.
            Assert.False(vvm.Add("", new ViewPluginAgent(newer, 9)));
            // Data returns the winning agent's fork delegate itself, which Assert.Same checks. A
            // class never added gives null.
            Assert.Same(newer, vvm.Data("Card"));
            Assert.Equal("new", vvm.Doxygen("Card"));
            Assert.Null(vvm.Data("Other"));

            // Registering CardType in the VersionManager of the manager that GetInstance returns
            // is what makes Verification true for it. An unknown type and null both give false.
            var manager = ViewPluginManager.GetInstance();
            manager.VersionManager.Add("CardType", new ViewPluginAgent(newer, 1));
            Assert.True(manager.Verification("CardType"));
            Assert.False(manager.Verification("Unknown"));
            Assert.False(manager.Verification(null));
        }

        [Fact]
        public void EdenviewLauncherBannerAndSetupTilesAreCreatedFocusedSelectedUpdatedAndDestroyed()
        {
            string root = Run.NewRoot();
            // The web app tile has focused and unfocused icons, the banner has a launch id and a
            // title, and the setup tile takes its button text from "extension". The setup tile
            // here is a different tile type from the one the earlier test uses, MVSetupPreview,
            // which reads "extra_data".
            string tiles = Tiles(root, "tiles.json", @"[
                { ""id"": ""webapp@1"", ""element"": { ""type"": ""WebAppLauncher"", ""focused_icon"": ""/res/w_f.png"", ""unfocused_icon"": ""/res/w.png"" } },
                { ""id"": ""banner@1"", ""launch"": ""com.quavilor.tv.promotion"",
                  ""element"": { ""type"": ""TopBannerImageView"", ""title"": ""New"", ""focused_icon"": ""/res/b_f.png"", ""unfocused_icon"": ""/res/b.png"" } },
                { ""id"": ""setup@1"", ""element"": { ""type"": ""SetupPreview"", ""title"": ""SmartThings"", ""subtitle"": ""Set up"", ""extension"": { ""btn_text"": ""Start"" } } } ]");
            // The update dims the web app tile and shows its progress at 40. It also renames the
            // banner. The setup tile is left out of the update and destroyed separately.
            string update = Tiles(root, "update.json", @"[
                { ""id"": ""webapp@1"", ""element"": { ""type"": ""WebAppLauncher"", ""unfocused_icon"": ""/res/w.png"", ""extension"": { ""dim"": true, ""progress_image"": ""/res/p.png"", ""percent"": ""40"" } } },
                { ""id"": ""banner@1"", ""element"": { ""type"": ""TopBannerImageView"", ""title"": ""Last chance"", ""unfocused_icon"": ""/res/b.png"" } } ]");
            // Right moves the focus from the web app tile to the banner, so Return launches the
            // banner's promotion app. The first dump then shows the web app's unfocused icon and
            // the banner's focused one.
            string input = "wait 200\nkey Right\nkey Return\ndump\n"
                + "appcontrol default tiles=" + update + "\nappcontrol default destroy=setup@1\ndump\nquit\n";
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root), input, root);
            string[] dumps = run.Out.Split("Window size=");

            Assert.Contains("create: webapp@1 WebAppLauncher", run.Out);
            // The banner is created at a size of 240x46.
            Assert.Contains("create: banner@1 TopBannerImageView 240x46", run.Out);
            Assert.Contains("launch: com.quavilor.tv.promotion", run.Out);
            Assert.Contains("image=\"/res/w.png\"", dumps[1]);
            Assert.Contains("image=\"/res/b_f.png\"", dumps[1]);
            Assert.Contains("text=\"Start\"", dumps[1]);
            Assert.Contains("text=\"40\"", dumps[2]);
            Assert.Contains("text=\"Last chance\"", dumps[2]);
            Assert.DoesNotContain("setup@1", dumps[2]);
            Assert.Contains("destroy: setup@1", run.Out);
        }

        /// <summary>
        /// 121's live-content tiles are as wide as their own icon's ratio at 36 high: a 16:9 tile
        /// updated after a square one was made stays 64 wide.
        /// </summary>
        [Fact]
        public void ALiveContentTileKeepsItsOwnIconsRatioWhenUpdated()
        {
            string root = Run.NewRoot();
            // Writes only the start of a PNG file: the 8-byte signature, then the IHDR chunk's
            // length 13 and its type. After that come the width and height as big-endian 32-bit
            // values, of which only the low two bytes are set. For 1280 these two bytes are 5 and
            // 0.
            void Png(string name, int w, int h) => File.WriteAllBytes(Path.Combine(root, name), new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13,
                (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, (byte)(w >> 8), (byte)w, 0, 0, (byte)(h >> 8), (byte)h });
            Png("wide.png", 1280, 720);
            Png("square.png", 720, 720);
            // Each tile's focused icon is root/<id>.png, so the tile "wide" reads wide.png and
            // "square" reads square.png.
            string Live(string id) => @"{ ""id"": """ + id + @""", ""element"": { ""type"": ""VPCBLiveContentView"", ""focused_icon"": """ + Path.Combine(root, id + ".png") + @""" } }";
            string tiles = Tiles(root, "tiles.json", "[" + Live("wide") + "," + Live("square") + "]");
            string update = Tiles(root, "update.json", "[" + Live("wide") + "]");
            // Both tiles are created first, square one last. Then only the wide tile is updated.
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root), "wait 200\nappcontrol default tiles=" + update + "\nquit\n", root);

            // 720 by 720 scaled to 36 high stays 36 wide.
            Assert.Contains("create: square VPCBLiveContentView 36x36", run.Out);
            // 1280 by 720 at 36 high is 36 × 1280 / 720 = 64 wide. The update keeps its own ratio
            // rather than taking the square tile's.
            Assert.Contains("update: wide 64x36", run.Out);
        }

        /// <summary>
        /// The home's video tile (116's HomeVideoPreview) tunes its channel on the tuner as
        /// it gains the focus and shows what the tuner gives: the picture for a channel of the list,
        /// "no signal" (after its three-second wait) for one that is not; OK hands the channel to the
        /// TV viewer.
        /// </summary>
        [Fact]
        public void HomeVideoTileTunesItsChannelShowsTheSignalAndOkHandsTheChannelToTheViewer()
        {
            string root = Run.NewRoot();
            // The tuner's channel list holds only service 1001, so the update's 1012 is a channel
            // that is not in the list.
            string channels = Tiles(root, "channels.json", @"[{ ""service_id"": 1001, ""channel_type"": 2, ""major"": 7, ""minor"": 1, ""name"": ""News 7"" }]");
            // Builds a HomeVideoPreview whose action_play_url is the service id to tune, together
            // with the icon and title to show when there is no signal.
            string Video(string title, string serviceId) => @"[ { ""id"": ""onnow@1"", ""element"": { ""type"": ""HomeVideoPreview"", ""title"": """ + title
                + @""", ""unfocused_icon"": ""/res/tv.png"", ""extension"": { ""source_type"": 0, ""action_type"": ""TunnerRequest"", ""action_play_url"": """ + serviceId
                + @""", ""no_signal_focused_icon"": ""/res/nosignal.png"", ""no_signal_title"": ""No signal"" } } } ]";
            string tiles = Tiles(root, "tiles.json", Video("News 7", "1001"));
            string update = Tiles(root, "update.json", Video("Channel 12", "1012"));
            // The wait of 4000 after the update is longer than the tile's three-second wait, so
            // the second dump is taken after the tile has given up on 1012. Return then acts on
            // the tile with channel 1012.
            string input = "wait 300\ndump\nappcontrol default tiles=" + update + "\nwait 4000\ndump\nkey Return\nquit\n";
            var settings = new[] { "tuner.channels=" + channels, "com.quavilor/featureconf/eden.pig_autoplay_support=true" };
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root).Concat(settings).ToArray(), input, root);
            string[] dumps = run.Out.Split("Window size=");

            // The trailing space makes the check match service 1001 exactly, not a longer id that
            // starts with it.
            Assert.Contains("tvservice: SetPreviewSource 0 1001 ", run.Out);
            Assert.Contains("VideoCanvasView", dumps[1]);
            Assert.Contains("tvservice: SetPreviewSource 0 1012 ", run.Out);
            // For the unlisted channel no video canvas is drawn, and the no-signal title and icon
            // stand in its place.
            Assert.DoesNotContain("VideoCanvasView", dumps[2]);
            Assert.Contains("text=\"No signal\"", dumps[2]);
            Assert.Contains("image=\"/res/nosignal.png\"", dumps[2]);
            // OK launches the TV viewer with the updated tile's service id, 1012, not the first
            // one.
            Assert.Contains("launch: org.tizen.tv-viewer http://tizen.org/appcontrol/operation/default change_source=0 mbrIndex=0 change_source_with_svcid=1012 ", run.Out);
        }

        /// <summary>
        /// OK on a set-top box's video tile (HDMI 1, source 19, a channel for the universal
        /// remote) sends the box its channel at once only while HDMI 1 is on screen (the TV service's
        /// current source: 17 HDMI 1, 18 HDMI 2).
        /// </summary>
        [Fact]
        public void AnStbsVideoTileSendsItsChannelAtOnceOnlyWhileItsInputIsOnScreen()
        {
            // Two separate runs. With 17 (HDMI 1, the tile's own input) on screen the channel must
            // be sent; with 18 it must not.
            foreach (var (onScreen, sent) in new[] { ("17", true), ("18", false) })
            {
                string root = Run.NewRoot();
                // A set-top box tile on source 19 with universal remote index 0, whose play URL is
                // the channel number to send.
                string tiles = Tiles(root, "tiles.json", @"[ { ""id"": ""stb@1"", ""element"": { ""type"": ""HomeVideoPreview"", ""title"": ""Cable box"", ""extension"": { ""source_type"": 19, ""mbr_index"": 0, ""action_type"": ""MbrRequest"", ""action_play_url"": ""7-1"" } } } ]");
                var settings = new[] { "tv.source=" + onScreen, "memory/appfw/current_fullscreen_appid=com.quavilor.tv.csfs" };
                // The wait of 1500 lets the tile be created before Return, and the wait of 3000
                // after it gives the send time to be logged.
                var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root).Concat(settings).ToArray(), "wait 1500\nkey Return\nwait 3000\nquit\n", root);

                // Checks both that the log line is there when a send is expected and that it is
                // absent when none is.
                Assert.Equal(sent, run.Err.Contains("SendChannelNumberWithSourceType Called"));
            }
        }

        /// <summary>
        /// The virtual-screen tile (116's VirtualScreenView) shows the recent app's picture
        /// and title; OK launches that app from its store id (as a recent app, its PIN skipped) and
        /// new data makes it another app.
        /// </summary>
        [Fact]
        public void VirtualScreenTileShowsTheRecentAppOkLaunchesItAndNewDataMakesItAnother()
        {
            string root = Run.NewRoot();
            // Builds a VirtualScreenView tile whose icon name is the title, so each dump shows
            // which app's picture is drawn. The tile also carries the app id and store id.
            string Recent(string title, string appId, string storeId) => @"[ { ""id"": ""recent@1"", ""element"": { ""type"": ""VirtualScreenView"", ""title"": """ + title
                + @""", ""focused_icon"": ""/res/" + title + @".png"", ""extension"": { ""app_id"": """ + appId + @""", ""app_store_id"": """ + storeId + @""" } } } ]";
            string tiles = Tiles(root, "tiles.json", Recent("Browser", "org.tizen.browser", "111299001912"));
            string update = Tiles(root, "update.json", Recent("Gallery", "com.quavilor.tv.gallery", "111299002000"));
            string input = "wait 200\ndump\nkey Return\nappcontrol default tiles=" + update + "\ndump\nkey Return\nquit\n";
            // The "store.<id>.appid" entries map each store id to its app. These ids must match
            // the ones in Recent for the launch lines to name those apps.
            var settings = new[] { "db/menu/support/use_mode=1", "store.111299001912.appid=org.tizen.browser", "store.111299002000.appid=com.quavilor.tv.gallery" };
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, Settings(root).Concat(settings).ToArray(), input, root);
            string[] dumps = run.Out.Split("Window size=");

            Assert.Contains("image=\"/res/Browser.png\"", dumps[1]);
            Assert.Contains("text=\"Browser\"", dumps[1]);
            // The whole launch line is checked, including the recent-app entry and the skipped
            // PIN.
            Assert.Contains("launch: org.tizen.browser http://tizen.org/appcontrol/operation/default CallerId=com.quavilor.tv.viewpluginhost __K_EX_FORCE_BOOST=enable Entry=recent SkipPIN=true", run.Out);
            Assert.Contains("image=\"/res/Gallery.png\"", dumps[2]);
            Assert.Contains("text=\"Gallery\"", dumps[2]);
            // After the update, OK launches the new app. Only the start of its launch line is
            // checked.
            Assert.Contains("launch: com.quavilor.tv.gallery ", run.Out);
        }

        /// <summary>
        /// A page class whose class id is always "MediaLayer". The instance id is passed through
        /// from the page manager's factory.
        /// </summary>
        sealed class Page : Tizen.TV.Service.ViewPlugin.Page.ViewPluginPageBase
        {
            public Page(string instanceId) : base("MediaLayer", instanceId)
            {
            }
        }

        [Fact]
        public void PageManagerMakesThePageOfThePageTilesTypeInAViewOfItsOwn()
        {
            var pages = Tizen.TV.Service.ViewPlugin.Page.ViewPluginPageManager.GetInstance();
            // Registers a factory from instance id to Page under "MediaLayer", at version 3. Add
            // returns true when it is accepted.
            Assert.True(pages.VersionManager.Add("MediaLayer", new Tizen.TV.Service.ViewPlugin.Page.ViewPluginAgent(id => new Page(id), 3)));
            var entity = new Tizen.TV.Service.ViewPlugin.Common.CoBA.Tile { ID = "d/media.category" };
            // The page manager chooses the class by the tile's current element type, so the
            // element's Type must match the registered class.
            entity.CurrentElement = new Tizen.TV.Service.ViewPlugin.Common.CoBA.TileElement(entity, null) { Type = "MediaLayer" };
            var parent = new Tizen.TV.FLUX.FluxView();

            var page = pages.Create(parent, entity);
            Assert.Equal("MediaLayer", page.ClassID);
            Assert.Same(entity, page.GetParentTile());
            // The page's layout is placed under the view passed to Create.
            Assert.Same(parent, page.GetPageLayout().GetParent());
            entity.CurrentElement.Type = "OtherLayer";
            // Once the element's type is changed to one with no registered class, Create returns
            // null.
            Assert.Null(pages.Create(parent, entity));
            pages.Destroy(page);
            // Destroy takes the page's layout out of the parent view, leaving it with no children.
            Assert.Equal(0u, parent.ChildCount);
        }

        [Fact]
        public void OnlyViewPluginDllsOfTheFolderAreCandidatesAndADllWithoutFactoryIsNotLoaded()
        {
            string dir = Run.NewRoot();
            foreach (var name in new[] { "ViewPluginA.dll", "ViewPluginA.ni.dll", "CompB.dll", "ViewPluginC.dll" })
            {
                // Empty files: only the names matter to the scan, and none of them holds a
                // loadable assembly.
                File.WriteAllText(Path.Combine(dir, name), "");
            }
            var files = ViewPlugin.PluginFiles(dir).ConvertAll(Path.GetFileName);
            // Only ViewPlugin*.dll files are kept, in the order shown. The .ni.dll file and the
            // Comp file are left out.
            Assert.Equal(new[] { "ViewPluginA.dll", "ViewPluginC.dll" }, files);
            // An empty ViewPlugin DLL passes the name scan, but Load still returns false.
            Assert.False(ViewPlugin.Load(Path.Combine(dir, "ViewPluginC.dll"), false));
        }
    }
}
