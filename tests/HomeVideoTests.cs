using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using SQLite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The home UI (034) with the media home's live-TV row (141 with the contents browser
    /// CompContentsBrowser.dll, whose media category holds s/livetv.row@OnNow, and the hotel's
    /// CompHotel.dll, whose row lists the recent and the recommended PIGs). The media home writes its
    /// view DB; the home UI shows it, and the media home, run again beside it once the browser is the
    /// recent app, sends it the recent tile as the virtual-screen tile (VirtualScreenView). Right moves
    /// the focus onto that tile, then onto the first channel's video tile (HomeVideoPreview), which
    /// tunes its channel on the tuner.
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class HomeVideoTests
    {
        const string Media = "/home/owner/apps_rw/com.quavilor.tv.home.media/";

        /// <summary>
        /// The media home's view DB with the live-TV row, then the home UI (034) with the media home
        /// (141) run again beside it (both also given the settings more), the home UI given keys: the
        /// home UI's run and the media home's standard output.
        /// </summary>
        static (Run home, string media) Show(string keys, params string[] more)
        {
            foreach (var package in new[] { "com.quavilor.tv.home.media", "com.quavilor.tv.home.sidebar", "com.quavilor.tv.csfs" })
            {
                CoBATests.Home(package, true);
            }
            File.WriteAllText("/run/.wm_ready", "");
            // The recent PIG shows once the DVB data were reset; the TV Plus section SEC1 with two channels.
            File.WriteAllText(Media + "data/check_reset", "");
            using (var db = new SQLiteConnection(Media + "data/coba.db"))
            {
                db.Execute("CREATE TABLE preview ( Id TEXT UNIQUE, Parent TEXT, Childs TEXT, Data TEXT, PRIMARY KEY('Id'))");
                db.Execute("INSERT INTO preview VALUES ('tvplus', '', 'SEC1', '{}')");
                db.Execute("INSERT INTO preview VALUES ('SEC1', 'tvplus', 'T1,T2', '{\"title\":\"Recommended channels\",\"position\":\"1\"}')");
                foreach (var (tile, title, channel, serviceId) in new[] { ("T1", "Evening News", "News 7", "1001"), ("T2", "Cup Final", "Sports 9", "1002") })
                {
                    db.Execute("INSERT INTO preview VALUES (?, 'SEC1', '', ?)", tile, "{\"title\":\"" + title + "\",\"subtitle\":\"" + channel
                        + "\",\"action_type\":\"TUNER_REQUEST\",\"action_play_url\":\"{\\\"serviceId\\\":\\\"" + serviceId + "\\\"}\",\"extension\":{\"display_from\":\"0\",\"display_until\":\"4102444800\"}}");
                }
            }
            string root = Run.NewRoot();
            string channels = Path.Combine(root, "channels.json");
            File.WriteAllText(channels, "[{\"service_id\":1001,\"channel_type\":2,\"major\":7,\"minor\":1,\"name\":\"News 7\"},{\"service_id\":1002,\"channel_type\":2,\"major\":9,\"minor\":0,\"name\":\"Sports 9\"}]");
            string shared = "rpc.shared=" + Path.Combine(root, "rpc");
            Directory.CreateDirectory(Path.Combine(root, "rpc"));
            // The contents browser's media category (a country it knows nothing of) on a B2B TV that
            // shows two TV Plus contents and News 7 on air.
            var common = new List<string>
            {
                "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1", "db/first_screen/type=com.quavilor.tv.csfs",
                "db/comss/infolinkversion=T-INFOLINK2023-1020",
            };
            common.AddRange(QuickSettingsHost.Install("com.quavilor.tv.ContentsBrowser", QuickSettingsHost.Package(root, "cb", new[] { "CompContentsBrowser.dll" })));
            var media = new List<string>(common)
            {
                "appid=com.quavilor.tv.home.media", "memory/eden/current_page=d/media.category",
                "com.quavilor/featureconf/product.b2b_option_support=true", "db/eden/tvplus_number_of_content=2", "tuner.channels=" + channels,
                "com.quavilor/featureconf/product.connectivity.rf_tuner_support=true", "tv.source=0", "tuner.current=1001",
            };
            media.AddRange(QuickSettingsHost.Install("com.quavilor.ep.coba.hotel", QuickSettingsHost.Package(root, "hotel", new[] { "CompHotel.dll" })));
            Run.Start("142", new string[0], new List<string>(common) { "appid=com.quavilor.tv.home.sidebar" }.ToArray(), "until DB Entity(10:d/logo) is created\nquit\n");
            Run.Start("141", new string[0], media.ToArray(), "until DB Entity(13:s/livetv.recommended_pig@T2) is created\nquit\n");

            // The browser became the recent app: the media home, run again beside the home UI once
            // the home UI's stub listens, sends it its recent tile.
            media.AddRange(new[]
            {
                shared, "memory/eden/share_firstscreen_done=1", "memory/volt/smarthub_reset_state=1",
                "com.quavilor/featureconf/eden.recent_app_policy=1", "memory/eden/recent_app_id=org.tizen.browser",
                "app.org.tizen.browser.storejson={\"app_info\":[{\"title\":\"Web Browser\",\"app_id\":\"111299001912\",\"is_hidden\":\"0\",\"is_lock\":\"0\",\"home_recent_policy\":\"allow\"}]}",
            });
            media.AddRange(more);
            File.WriteAllLines(Path.Combine(root, "media.txt"), media);
            Process mediaHome = null;
            System.Threading.Tasks.Task<string> mediaOut = null;
            var again = new Thread(() =>
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && !File.Exists(Path.Combine(root, "rpc", "com.quavilor.tv.csfs#DGP_STUB")))
                {
                    Thread.Sleep(300);
                }
                mediaHome = HomeEndToEndTests.Start("141", media);
                mediaOut = mediaHome.StandardOutput.ReadToEndAsync();
                mediaHome.StandardError.ReadToEndAsync();
            });
            again.Start();
            var home = Run.Start("034", new string[0], new List<string>(more)
            {
                "appid=com.quavilor.tv.csfs", "memory/eden/home_sidebar_ready=1", shared, "tuner.channels=" + channels,
                "app.com.quavilor.tv.csfs.metadata.http://developer.quavilor.com/tizen/metadata/support-view-plugin=true",
                "package.com.quavilor.tv.csfs.sharedres=" + AppContext.BaseDirectory,
                "com.quavilor/featureconf/eden.pig_autoplay_support=true", "store.111299001912.appid=org.tizen.browser",
            }.ToArray(), "until DeleteAndInsertItemTree] EntityUID(11)\nkey Return\nuntil Create HomeVideoPreview for s/livetv.recommended_pig@T2\nkey Right\n"
                + "until OnFocused VirtualScreenView - Recent\n" + keys, timeoutMs: 150000);
            again.Join();
            mediaHome?.StandardInput.Close();
            mediaHome?.WaitForExit(30000);
            return (home, mediaOut?.Result ?? "");
        }

        [Fact]
        public void TheHomeShowsTheRecentAppsVirtualScreenTileAndTheChannelsVideoTilesThatTuneOnFocus()
        {
            var home = Show("dump\nkey Right\nuntil SetPreviewSource 0 1001\ndump\nquit\n").home;
            string[] dumps = home.Out.Split("Window size=");
            Assert.True(dumps.Length == 3, home.Out + home.Err);
            Assert.Matches("Layout \"VirtualScreenView\"[^\n]*(\n .*)*text=\"Web Browser\"", dumps[1]);
            Assert.Matches("Layout \"HomeVideoPreview\"[^\n]*(\n .*)*text=\"Evening News\"", dumps[2]);
            Assert.Contains("virtualscreen: parent 101", home.Out);
            Assert.Contains("OnFocused HomeVideoPreview - T1", home.Err);
            Assert.Contains("tvservice: SetPreviewSource 0 1001 com.quavilor.tv.csfs", home.Out);
            Assert.DoesNotContain("NullReferenceException", home.Err);
        }

        /// <summary>
        /// OK on the recent app's virtual-screen tile, then on the first channel's video
        /// tile: the home UI's view launches each once (the browser, the TV viewer tuning News 7); the
        /// media home's component, told of the same OK, launches nothing and reports the choice.
        /// </summary>
        [Fact]
        public void OkOnTheVirtualScreenTileAndOnAVideoTileLaunchesEachOnce()
        {
            var (home, media) = Show("key Return\nuntil launch: org.tizen.browser\nkey Right\nuntil OnFocused HomeVideoPreview - T1\nkey Return\n"
                + "until change_source_with_svcid\nwait 3000\nquit\n",
                // The home is the full-screen app, the terms are agreed (else OK opens the setup wizard), the network is up.
                "db/first_screen/type=com.quavilor.tv.csfs", "memory/appfw/current_fullscreen_appid=com.quavilor.tv.csfs",
                "db/homedatacontrol/disclaimeragrees={\"tnc\":\"TRUE\",\"pp\":\"TRUE\"}", "network.type=Ethernet");

            string launches = home.Out + media;
            Assert.Single(Regex.Matches(launches, "launch: org.tizen.browser "));
            Assert.Single(Regex.Matches(launches, "launch: org.tizen.tv-viewer [^\n]*change_source_with_svcid=1001"));
            // Each tile's component still reports its choice.
            Assert.Matches("kpi: \\S+ SELECT_PIG [^\n]*\"ClickType\":\"Recent\"[^\n]*\"SourceType\":\"App\"", media);
            Assert.Matches("kpi: \\S+ SELECT_PIG [^\n]*\"SourceType\":\"TV\"", media);
        }
    }
}
