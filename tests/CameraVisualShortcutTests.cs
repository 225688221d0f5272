/*
 * Starts the camera hub, the visual controller and the shortcut overlay with prepared files and
 * settings, then drives them with scripted keys, settings and messages. The tests check the
 * launches, device calls, spoken lines and files the programs produce. CameraHub serves both
 * camera tests. It writes the service list, an earlier-start marker and a supported-camera list
 * under a read-only app root into the given root. It then returns settings that describe an
 * attached USB camera.
 */
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The camera hub (003), the visual controller (212) and the shortcut overlay (176), run through the launcher.</summary>
    public class CameraVisualShortcutTests
    {
        /// <summary>A started camera hub's files and settings: two video-call apps (one not installed) and an attached camera.</summary>
        internal static string[] CameraHub(string root)
        {
            Directory.CreateDirectory(Path.Combine(root, "res"));
            Directory.CreateDirectory(Path.Combine(root, "data"));
            // The marker of an earlier start: no jump to the first-launch guide.
            File.WriteAllText(Path.Combine(root, "data", "IsFirstTimeComeIn"), "");
            File.WriteAllText(Path.Combine(root, "res", "camera_service_list"),
                "[{\"Category\":\"VideoCall\",\"Type\":\"app\",\"PackageId\":\"com.example.videocall\",\"AppId\":\"com.example.videocall\",\"AppGroup\":\"\",\"IconName\":\"v.png\",\"LabelName\":\"Quavilor Video Call\",\"WithMultiview\":true,\"Uri\":\"\"},"
                + "{\"Category\":\"VideoCall\",\"Type\":\"app\",\"PackageId\":\"com.example.meet\",\"AppId\":\"com.example.meet\",\"AppGroup\":\"\",\"IconName\":\"m.png\",\"LabelName\":\"Google Meet\",\"WithMultiview\":false,\"Uri\":\"\"},"
                // Outside KR and US both health apps leave the list (it is empty when they are not in it).
                + "{\"Category\":\"HealthCare\",\"Type\":\"app\",\"PackageId\":\"g\",\"AppId\":\"g\",\"LabelName\":\"Goodoc\"},"
                + "{\"Category\":\"HealthCare\",\"Type\":\"app\",\"PackageId\":\"h\",\"AppId\":\"h\",\"LabelName\":\"HealthTap\"}]");
            // This directory is also returned as the tzplatform.TZ_SYS_RO_APP setting, with the
            // supported camera list below it in usbcam-sourceprovider/res/files.
            string ro = Path.Combine(root, "ro");
            Directory.CreateDirectory(Path.Combine(ro, "usbcam-sourceprovider", "res", "files"));
            File.WriteAllText(Path.Combine(ro, "usbcam-sourceprovider", "res", "files", "supported_camera_list.txt"),
                "{\"version\":\"1\",\"camera\":[{\"device_name\":\"VidCam\",\"vendor_id\":\"04e8\",\"product_id\":\"2061\"}]}");
            // Only the video-call app gets a package setting, so the meet entry has none. The
            // decimal vendor 1256 and product 8289 equal 0x04e8 and 0x2061, the ids of the VidCam
            // entry in the supported list.
            return new[]
            {
                "appid=com.quavilor.tv.camera-launcher",
                "network.type=Ethernet",
                "tzplatform.TZ_SYS_RO_APP=" + ro,
                "usb.0.class=video",
                "usb.0.name=VidCam",
                "usb.0.vendor=1256",
                "usb.0.product=8289",
                "app.com.example.videocall.package=com.example.videocall",
            };
        }

        [Fact]
        public void CameraHubShowsTheAttachedCameraAndSendsAMissingAppToTheStore()
        {
            string root = Run.NewRoot();
            // Right moves focus from item 0 to item 1, the second video-call service, and Return
            // opens its store page; the close message that follows must stop the preview.
            var run = Run.Start("003", new string[0], CameraHub(root),
                "until FocusChange, group=0, item=0\nkey Right\nuntil FocusChange, group=0, item=1\nkey Return\nuntil launch: com.quavilor.tv.store\nmessage bixby actionId=tvLauncher.Close\nuntil camera: preview stop\n", root);
            Assert.Contains("camera: open VidCam", run.Out);
            Assert.Contains("camera: preview start", run.Out);
            // Google Meet is not installed: its tile opens the store's page of it.
            Assert.Contains("launch: com.quavilor.tv.store http://tizen.org/appcontrol/operation/default Sub_Menu=detail widget_id=com.example.meet", run.Out);
            Assert.Contains("bixby: tvLauncher.Close {", run.Out);
            Assert.Contains("camera: preview stop", run.Out);
        }

        [Fact]
        public void AddingAStoreAppWithoutAnIconToTheHomeFallsBackToTheSharedIcon()
        {
            string root = Run.NewRoot();
            // The collection expression appends a run title 3201 and a store mapping from 3201 to
            // the video-call app; the expected icon path is built from that 3201.
            var run = Run.Start("003", new string[0], [.. CameraHub(root), "runtitle.=3201", "store.3201.appid=com.example.videocall"],
                "until FocusChange, group=0, item=0\nkey Return\nuntil isCheckedBox = False\nwait 500\nkey Right\nuntil focusButton:AddtoHomeBtn\nkey Return\nuntil ButtonClicked\nwait 1000\n", root);
            Assert.DoesNotContain("KeyNotFoundException", run.Err);
            Assert.Contains("iconURL:/opt/share/webappservice/apps_icon/all/3201/icon.png", run.Err);
        }

        [Fact]
        public void VisualControllerScalesTheScreenWithTheWheelInEditModeAndSavesIt()
        {
            // Two Left wheel steps are sent 300 ms apart, then Back, and the run ends once the
            // saved screen info appears.
            var run = Run.Start("212", new[] { "mode=edit" }, new[] { "appid=com.quavilor.tv.visualcontroller" },
                "wait 1500\nkey Left wheel\nwait 300\nkey Left wheel\nwait 300\nkey XF86Back\nuntil virtual_screen_info={\"x\":128\n");
            Assert.Contains("setting: memory/visualcontroller/running_state=edit", run.Out);
            // The new geometry is centred: 1920-2*128=1664 and 1080-2*144=936, each 13/15 of the
            // full width and height.
            Assert.Contains("virtualscreen: geometry FLUX 102 128,144 1664x936", run.Out);
            Assert.Contains("setting: memory/visualcontroller/virtual_screen_info={\"x\":128,\"y\":144,\"width\":1664,\"height\":936}", run.Out);
            // The file holds the same size divided by 8: 1664/8=208 and 936/8=117.
            Assert.Contains("\"width\":208,\"height\":117", File.ReadAllText(Path.Combine(run.Root, "data", "LandscapeScreenInfo.json")));
        }

        [Fact]
        public void VisualControllerTurnsToPortraitWithAnAppWhoseIdHasNoDot()
        {
            // The running app id, myapp, has no dot; turning the display to 90 degrees must not
            // throw and must end in the done state.
            var run = Run.Start("212", new[] { "mode=edit" }, new[] { "appid=com.quavilor.tv.visualcontroller", "app.myapp.running=4321", "displayrotator.supported=true" },
                "wait 1500\nsetting displayrotator.angle=90\nwait 1000\n");
            Assert.DoesNotContain("ArgumentOutOfRangeException", run.Err);
            Assert.Contains("setting: memory/visualcontroller/running_state=done", run.Out);
        }

        [Fact]
        public void ShortcutAddsTheCurrentChannelAndTunesToIt()
        {
            string root = Run.NewRoot();
            // Both channels are on antenna 0 with service mode 1, matching the tuner settings, and
            // tuner.current=1002 makes Sports 9 the channel being watched.
            string channels = Path.Combine(root, "channels.json");
            File.WriteAllText(channels, "[{\"service_id\":1001,\"channel_type\":2,\"major\":7,\"minor\":1,\"name\":\"News 7\",\"antenna\":0,\"service_mode\":1},"
                + "{\"service_id\":1002,\"channel_type\":2,\"major\":9,\"minor\":1,\"name\":\"Sports 9\",\"antenna\":0,\"service_mode\":1}]");
            var run = Run.Start("176", new string[0], new[]
            {
                "appid=com.quavilor.tv.shortcut",
                "tuner.channels=" + channels,
                "tuner.antenna=0",
                "tuner.service_mode=1",
                "tuner.current=1002",
                "tv.source=0",
                "memory/appfw/current_fullscreen_appid=org.tizen.tv-viewer",
                "sourcelist=[{\"sourceType\":0,\"editName\":\"\",\"detectedName\":\"\",\"uniqueKey\":\"\",\"connectionState\":true},{\"sourceType\":13,\"editName\":\"HDMI 1\",\"detectedName\":\"\",\"uniqueKey\":\"\",\"connectionState\":true}]",
                "systemsettings.AccessibilityTts=true",
            }, "wait 2000\nkey Return\nuntil tts: TV_SID_SHORTCUT_ADD_CHANNEL\nkey Right\nwait 500\nkey Return\nuntil launch: org.tizen.tv-viewer\n", root);
            // Return on the add tile stores the channel being watched in the favourites (SQLite) and says so.
            Assert.Contains("tts: TV_SID_SHORTCUT_ADD_CHANNEL,Sports 9", run.Out);
            Assert.True(File.Exists(Path.Combine(root, "shared", "data", ".shortcut.db")));
            // The number 9-1 comes from Sports 9's major 9 and minor 1, and tuning then launches
            // the viewer with its service id 1002.
            Assert.Contains("tts: 9-1,Sports 9", run.Out);
            Assert.Contains("launch: org.tizen.tv-viewer http://tizen.org/appcontrol/operation/default change_source_with_svcid=1002", run.Out);
        }
    }
}
