/*
 * Runs apps and example hosts under scripted input and checks their standard output and error log
 * for what they did. WidgetHost builds the widget host's settings. These are a widgets package
 * whose shared/res is a symbolic link to the test output directory, two widget apps of that
 * package declared through metadata under Key, and country and info-link lines, followed by any
 * test-specific lines. Several tests split the output on "Window size=", so element 1 is the first
 * dump and element 2 the second. They strip carriage returns before matching multi-line text.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs that a stand-in stopped, each run from its start through the launcher with the
    /// input it needs: the app store, the system-info arrays, the SAF PIN popup plug-in, other apps'
    /// launch and termination, the source list's changes, the player's
    /// buffering and the display rotator.
    /// </summary>
    public class StandInTests
    {
        /// <summary>
        /// Prefix joined with a suffix to form full metadata names in setting lines.
        /// </summary>
        const string Key = "http://developer.quavilor.com/tizen/metadata/";

        /// <summary>The widget host's settings with the hotel and contents browser widgets, their package's shared/res the built output.</summary>
        static string[] WidgetHost(string root, params string[] more)
        {
            string package = Path.Combine(root, "widgets");
            Directory.CreateDirectory(Path.Combine(package, "shared"));
            // Linking rather than copying exposes every built assembly under shared/res.
            // CreateSymbolicLink throws if the link already exists, so each call needs a fresh
            // root.
            Directory.CreateSymbolicLink(Path.Combine(package, "shared", "res"), AppContext.BaseDirectory);
            var settings = new System.Collections.Generic.List<string>
            {
                "appid=com.quavilor.tv.widgethost",
                "app.com.quavilor.tv.hotelwidget.package=com.quavilor.tv.homewidgets",
                "app.com.quavilor.tv.hotelwidget.metadata." + Key + "support-fs-widget=true",
                "app.com.quavilor.tv.hotelwidget.metadata." + Key + "support-fs-widget-name=HotelWidget",
                "app.com.quavilor.tv.cbwidget.package=com.quavilor.tv.homewidgets",
                "app.com.quavilor.tv.cbwidget.metadata." + Key + "support-fs-widget=true",
                "app.com.quavilor.tv.cbwidget.metadata." + Key + "support-fs-widget-name=ContentsBrowserWidget",
                "package.com.quavilor.tv.homewidgets.path=" + package,
                "package.com.quavilor.tv.homewidgets.privileges=http://tizen.org/privilege/internal/default/platform",
                "db/comss/countrycode=US",
                "db/comss/infolinkversion=T-INFOLINK2023-1010",
            };
            // Extra lines go last, after the fixed ones.
            settings.AddRange(more);
            return settings.ToArray();
        }

        [Fact]
        public void AUsbSongPlaysInTheBuiltInPlayerWhenTheMusicAppIsNotInstalled()
        {
            string root = Run.NewRoot();
            string usb = Path.Combine(root, "usb");
            Directory.CreateDirectory(usb);
            File.WriteAllBytes(Path.Combine(usb, "song.mp3"), new byte[200]);

            // The device_path argument and the usb.0 mount setting name the same folder, so the
            // app finds the song on the mounted drive.
            var run = Run.Start("099", new[] { "launch_type=mycontents", "device_type=USB", "device_name=MyUSB", "device_path=" + usb },
                new[] { "appid=com.quavilor.tv.mycontents", "caller=org.tizen.usb-launcher-tv", "usb.0.mount=" + usb, "usb.0.name=MyUSB" },
                "wait 3000\nkey Return\nwait 1500\nquit\n", root);

            Assert.Contains("player: start " + Path.Combine(usb, "song.mp3"), run.Out);
            // The song must play without the music app's id ever being launched.
            Assert.DoesNotContain("launch: com.quavilor.tv.tunestationcs-dev2", run.Out);
        }

        [Fact]
        public void TheHotelLanguagePopupListsTheLanguagesTheTVOffers()
        {
            string root = Run.NewRoot();
            // System info 60: the languages the TV offers (English, Spanish, French).
            var run = Run.Start("examples/WidgetHost", new string[0], WidgetHost(root, "systeminfo.60=1,2,3"),
                "wait 1500\nappcontrol default command=launch_language_popup\nuntil service: launch_language_popup handled\ndump\nquit\n", root);

            string output = run.Out.Replace("\r", "");
            int english = output.IndexOf("text=\"SID_SETUP_LANGUAGE_ENGLISH\"");
            Assert.True(english > 0, output);
            // InRange requires Spanish's index to lie between English's and French's, so the list
            // keeps that order. A missing French label gives -1 and fails.
            Assert.InRange(output.IndexOf("text=\"SID_SETUP_LANGUAGE_SPANISH\""), english, output.IndexOf("text=\"SID_SETUP_LANGUAGE_FRENCH\""));
        }

        [Fact]
        public void ThePinPopupShowsAndTheRightPinRepliesWithTheTile()
        {
            string root = Run.NewRoot();
            // The SAF launch bridge that carries the PIN popup plug-in, its shared/res the built output.
            string bridge = Path.Combine(root, "bridge");
            Directory.CreateDirectory(Path.Combine(bridge, "shared"));
            Directory.CreateSymbolicLink(Path.Combine(bridge, "shared", "res"), AppContext.BaseDirectory);
            // The metadata JSON names the plug-in's DLL, its folder under the package and the
            // class to load, all found through the linked shared/res.
            var settings = WidgetHost(root,
                "app.com.quavilor.tv.safLaunchBridge.type=dotnet-inhouse",
                "app.com.quavilor.tv.safLaunchBridge.metadata." + Key + "support-saf-external-uiplugin=[{\"moduleName\":\"PinPopupPlugin\",\"libPath\":\"res/\",\"libName\":\"PinPopupPlugin.dll\",\"className\":\"Tizen.TV.Service.PinPopup.PinPopupPlugin\"}]",
                "package.com.quavilor.tv.safLaunchBridge.path=" + bridge,
                "db/menu/system/change_pin=1234",
                "db/menu_widget/language=en_US");

            // The first dump follows the popup. Then a wrong PIN of four 1s, a second dump, and
            // the PIN matching db/menu/system/change_pin.
            var run = Run.Start("examples/WidgetHost", new string[0], settings,
                "wait 1500\nappcontrol default command=CBShowPinPopup tileID=tile7 callbackId=9\nuntil service: CBShowPinPopup handled\ndump\n"
                + "key 1\nkey 1\nkey 1\nkey 1\ndump\nkey 1\nkey 2\nkey 3\nkey 4\nwait 300\nquit\n", root);

            // Element 0 is whatever was printed before the first dump.
            string[] dumps = run.Out.Replace("\r", "").Split("Window size=");
            Assert.Contains("TextLabel \"title\" text=\"COM_SID_PIN\"", dumps[1]);
            Assert.Contains("TextLabel \"message\" text=\"TV_SID_ENTER_PIN_UNLOCK_SELECTED_ITEM\"", dumps[1]);
            // A wrong PIN leaves the popup up with the retry message.
            Assert.Contains("TextLabel \"message\" text=\"COM_TV_SID_INCORRECT_PIN_TRY_MSG\"", dumps[2]);
            // The second dump runs to the end of the output, so it also holds the reply sent after
            // the correct PIN, with an empty detail, followed by hiding the dim and unregistering
            // the popup widget.
            Assert.Contains("reply: CBShowPinPopup tileID=tile7 detail= callbackId=9\npresentation: hide dim=FULL\npresentation: widget PinPopup unregistered", dumps[2]);
        }

        [Fact]
        public void AppInfoViewerFollowsTheUpgradersLaunchAndTermination()
        {
            // Each app event is followed by a dump, so the status label can be read after the
            // launch and after the termination.
            var run = Run.Start("002", new string[0], new[] { "memory/was/boot_status=8" },
                "wait 1000\napp launch com.quavilor.tizen.app-upgrader\ndump\napp terminate com.quavilor.tizen.app-upgrader\ndump\nquit\n");

            string[] dumps = run.Out.Replace("\r", "").Split("Window size=");
            // The upgrader's status reads Running at a fixed position while it runs and Ready
            // after it ends.
            Assert.Contains("TextLabel \"\" text=\"Running\" pos=335,75", dumps[1]);
            Assert.Contains("TextLabel \"\" text=\"Downloading: -\"", dumps[1]);
            Assert.Contains("TextLabel \"\" text=\"Ready\" pos=335,75", dumps[2]);
        }

        [Fact]
        public void ContentSharingSendsTheUsbStoragesComingAndGoing()
        {
            // The app manager and the source list service are ready.
            File.WriteAllText("/run/.amd_ready", "");
            // Source-list readiness is signalled by a file under this run directory.
            Directory.CreateDirectory("/run/user/5001");
            File.WriteAllText("/run/user/5001/source_service_ready", "");
            string usb = Run.NewRoot();
            // One setting line sets both the mount path and a source list holding one connected
            // entry. Quotes keep the sourcelist assignment one token, and the inner quotes are
            // escaped twice, once for C# and once for the script.
            string plugged = "setting usb.0.mount=" + usb + " \"sourcelist=[{\\\"sourceType\\\":41,\\\"detectedName\\\":\\\"MyUSB\\\",\\\"uniqueKey\\\":\\\"usb-serial-0\\\",\\\"connectionState\\\":true}]\"";

            var run = Run.Start("025", new string[0], new[]
            {
                "appid=com.quavilor.tv.coss",
                "app.com.quavilor.tv.coss.provider.local.metadata." + Key + "support-content-provider=Tizen.TV.Service.ContentSharing.ContentProvider.Local.dll",
                "package.com.quavilor.tv.coss.provider.local.sharedres=" + AppContext.BaseDirectory,
            },
                "message CoSSIPCPort command=SetUserConfigurationInfo \"data={'ContentProviderID':'local-provider'}\"\nwait 500\n"
                + plugged + "\nwait 1000\nsetting sourcelist=[]\nwait 1000\nquit\n");

            // The two events differ only in EventType, and both carry the same mount path.
            string added = "rpc-event: CoSSIPCPort messagetype=ContentProviderEvent done-args={\"ID\":\"local-provider\",\"EventType\":4,\"Params\":{\"UsbMountPath\":\"" + usb + "\"}";
            string removed = "rpc-event: CoSSIPCPort messagetype=ContentProviderEvent done-args={\"ID\":\"local-provider\",\"EventType\":5,\"Params\":{\"UsbMountPath\":\"" + usb + "\"}";
            Assert.Contains(added, run.Out);
            // The removal must come after the addition. A missing removal gives -1 and fails.
            Assert.True(run.Out.IndexOf(removed) > run.Out.IndexOf(added), run.Out);
        }

        [Fact]
        public void AHoverTrailerTilePlaysOnceItsFileIsPrepared()
        {
            string root = Run.NewRoot();
            string trailer = Path.Combine(root, "trailer.mp4");
            File.WriteAllBytes(trailer, new byte[1000]);
            string tiles = Path.Combine(root, "tiles.json");
            // The tile plays its video on hover, with start and end times given as strings.
            File.WriteAllText(tiles, "[{ \"id\": \"cb@trailer\", \"element\": { \"type\": \"VPContentVideoView\", \"title\": \"Trailer\", \"extension\": { \"videoUrl\": \""
                + trailer + "\", \"on_hover\": \"1\", \"start_time\": \"1000000000\", \"end_time\": \"4000000000\" } } }]");
            string output = AppContext.BaseDirectory;

            // The last argument, 60000, allows a long run. The script waits for focus on the tile
            // and then for the player to start before dumping.
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + tiles }, new[]
            {
                "appid=com.quavilor.tv.viewpluginhost",
                "package.com.quavilor.tv.viewpluginhost.sharedres=" + output,
                "app.com.quavilor.tv.coba.mvicon.package=com.quavilor.tv.coba.mvicon",
                "app.com.quavilor.tv.coba.mvicon.metadata." + Key + "support-view-plugin=true",
                "package.com.quavilor.tv.coba.mvicon.sharedres=" + output,
                "db/comss/countrycode=US",
                "db/comss/infolinkversion=T-INFOLINK2023-1010",
            }, "until focused: cb@trailer\nuntil player: start\ndump\nquit\n", root, 60000);

            Assert.Contains("player: start " + trailer, run.Out);
            // The video view is drawn at the tile's origin at 512x288.
            Assert.Contains("FSVideoView \"\" pos=0,0 size=512x288", run.Out);
        }

        [Fact]
        public void SoundWallLaysOutAgainWhenTheScreenTurnsToPortrait()
        {
            // The rotator starts supported and in landscape. Setting the angle to 90 triggers the
            // portrait layout.
            var run = Run.Start("154", new string[0], new[] { "displayrotator.supported=true", "displayrotator.orientation=Landscape" },
                "wait 2000\nsetting displayrotator.angle=90\nwait 300\ndump\nquit\n");

            string output = run.Out.Replace("\r", "");
            Assert.Contains("Window size=1080x1920", output);
            // The landscape surface turns with the window and moves down into it.
            Assert.Contains("GLSurfaceView \"\" pos=0,1920 size=1920x1080", output);
            // The app's log must record the resize to the portrait size.
            Assert.Contains("windowResized 1080,1920", run.Err);
        }
    }
}
