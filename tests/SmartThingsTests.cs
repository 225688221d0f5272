using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>The SmartThings dashboard (071) and the SmartThings partial app (128) on the IoT cloud
    /// stand-in, whose home (tests/data/iot_home.json) the setting iotcloud.data names.</summary>
    public class SmartThingsTests
    {
        static string Data(string name) => Path.Combine(Run.Repo, "tests", "data", name);

        static string[] Home(params string[] more) => new[]
        {
            "com.quavilor/featureconf/digitalbutler.support=true",
            "iotcloud.data=" + Data("iot_home.json"),
            "network.type=Wifi",
            "sso.login=1",
            "sso.accounts=kim@example.com",
            "sso.loginuid=uid-kim",
            "sso.account.kim@example.com.icon=[{\"iconPath_40\":\"kim_40.png\"},{\"iconPath_60\":\"kim_60.png\"},{\"iconPath_120\":\"kim_120.png\"},{\"iconPath_300\":\"kim_300.png\"},{\"iconPath_svg\":\"\"},{\"iconPath_user_custom\":\"\"}]",
            "db/es_master/signup_info={\"signup\":true,\"di\":\"dev-tv\"}",
            "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree=2",
        }.Concat(more).ToArray();

        /// <summary>OK on the floor lamp's favorite card runs its main action; the cloud reports it On and the card shows it.</summary>
        [Fact]
        public void OkOnADeviceCardSendsItsCommandAndTheCardUpdates()
        {
            var r = Run.Start("071", new string[0], Home(), "wait 5000\nkey Down\nkey Down\nkey Down\nkey Return\nwait 1500\ndump\n");
            Assert.Contains("text=\"Movie time\"", r.Out);
            Assert.Contains("iot: request smartthings st_do_main_action device_id=dev-lamp action_url=/switch/main", r.Out);
            Assert.Contains("iot: device dev-lamp On", r.Out);
            Assert.Matches("text=\"Floor lamp\"[^\n]*\n[^\n]*\n[^\n]*text=\"On\"", r.Out.Replace("\r", ""));
        }

        /// <summary>The devices tab of a home without a map shows the build-map guide and runs neither of its buttons; OK on "build my home map" asks the phone to edit the map.</summary>
        [Fact]
        public void TheBuildMapGuideRunsAButtonOnlyWhenPressed()
        {
            var r = Run.Start("071", new string[0], Home(), "wait 5000\nkey Right\nwait 2000\nkey Down\nkey Down\nkey Down\nkey Right\nwait 500\ndump\nkey Return\nuntil appdata: register stmap\n");
            Assert.Contains("text=\"TV_SID_ST_CCNOV_USE_BASIC_MAP\"", r.Out);
            Assert.DoesNotContain("Request to create map file", r.Err);
            Assert.Contains("appdata: register stmap", r.Out);
        }

        /// <summary>The header's add button lists the devices found near the TV (IR and Bluetooth); choosing the earbuds asks to pair them.</summary>
        [Fact]
        public void AddDeviceListsNearDevicesAndPairsBluetooth()
        {
            var r = Run.Start("071", new string[0], Home(), "wait 5000\nkey Down\nkey Return\nwait 1500\ndump\nkey Up\nkey Right\nkey Return\nuntil iot: request bt DG_CONNECT_BT_AUDIO\n");
            Assert.Contains("PopupBottom \"AddDeviceNear\"", r.Out);
            Assert.Contains("text=\"Living room AC\"", r.Out);
            Assert.Contains("text=\"Kim's earbuds\"", r.Out);
            Assert.Contains("iot: request bt DG_CONNECT_BT_AUDIO btmac=AA:BB:CC:DD:EE:01", r.Out);
        }

        /// <summary>The multiscreen app opens a camera full screen: it is saved as the last camera and its stream plays.</summary>
        [Fact]
        public void CameraFullFromMultiscreenSavesAndPlaysTheCamera()
        {
            var r = Run.Start("071", new[] { "mode=camera-full", "id=dev-cam", "name=Front door camera" }, Home("caller=com.quavilor.tv.multiscreen"), "until iotplayer: play\ndump\n");
            Assert.Contains("setting: db/digitalbutler/iotcam/lastUsed={\"deviceId\":\"dev-cam\",\"deviceName\":\"Front door camera\"}", r.Out);
            Assert.Contains("iotplayer: connect rtsp://camera.example.com/live/dev-cam", r.Out);
            Assert.Contains("iotplayer: play", r.Out);
            Assert.Contains("Layout \"CameraFullViewPage\"", r.Out);
        }

        /// <summary>The fridge inside view downloads the shelf pictures the cloud names (served here from tests/data/fridge) and shows them.</summary>
        [Fact]
        public void FridgeInsideViewShowsTheShelfPictures()
        {
            using var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:8765/");
            http.Start();
            Task.Run(() =>
            {
                try
                {
                    while (http.IsListening)
                    {
                        var c = http.GetContext();
                        byte[] body = File.ReadAllBytes(Path.Combine(Data("fridge"), Path.GetFileName(c.Request.Url.AbsolutePath)));
                        c.Response.ContentType = "image/png";
                        c.Response.OutputStream.Write(body, 0, body.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            });
            var r = Run.Start("071", new[] { "mode=fridge", "id=dev-fridge" }, Home(), "wait 4000\ndump\n");
            Assert.Contains("iot: request smartthings st_get_refrigerator_innerview_url device_id=dev-fridge", r.Out);
            Assert.Contains("Layout \"RefridgeratorInnerViewPage\"", r.Out);
            Assert.Matches("firstInnerViewLayout\"[^\n]*\n[^\n]*\n[^\n]*image=\"[^\"]*dev-fridge_[^\"]*\\.png\"", r.Out.Replace("\r", ""));
        }

        /// <summary>The phone's map editor loads the home over the app data channel, creates a room (the cloud adds it and the phone gets its id), and its exit ends the app.</summary>
        [Fact]
        public void FloorMapWithThePhoneLoadsEditsAndExits()
        {
            string msg(string type, string more = "") => "event appdata.receive app=stmap \"data={\\\"type\\\":\\\"" + type + "\\\",\\\"version\\\":2,\\\"mobileDeviceId\\\":\\\"phone-1\\\",\\\"locationId\\\":\\\"loc-home\\\"" + more + "}\"\n";
            var r = Run.Start("071", new[] { "mode=mapView" }, Home(),
                "wait 5000\n" + msg("load") + "until LoadResponse\n" + msg("create", ",\\\"roomName\\\":\\\"Bedroom\\\"") + "until Room Edit Response\n" + msg("exit") + "until Exit App!!\n", timeoutMs: 60000);
            Assert.Contains("appdata: send stmap {\"type\":1,\"version\":2,\"locations\":[{\"locationId\":\"loc-home\",\"locationName\":\"My home\"}]}", r.Out);
            Assert.Contains("\"msg\":\"LoadResponse\",\"rooms\":[{\"roomId\":\"room-kitchen\",\"roomName\":\"Kitchen\"", r.Out);
            Assert.Contains("iot: request smartthings st_create_room location_id=loc-home room_name=Bedroom", r.Out);
            Assert.Contains("\"type\":3,\"version\":2,\"mobileDeviceId\":\"phone-1\",\"locationId\":\"loc-home\",\"error\":\"success\",\"msg\":\"Room Edit Response\",\"roomId\":\"room-created-1\"", r.Out);
            Assert.Contains("Exit App!!", r.Err);
        }

        /// <summary>A load request for a location that is not in the map is answered without a map.</summary>
        [Fact]
        public void FloorMapLoadOfAnUnknownLocationIsAnsweredWithoutAMap()
        {
            var r = Run.Start("071", new[] { "mode=mapView" }, Home(),
                "wait 5000\nevent appdata.receive app=stmap \"data={\\\"type\\\":\\\"load\\\",\\\"version\\\":2,\\\"mobileDeviceId\\\":\\\"phone-1\\\",\\\"locationId\\\":\\\"loc-other\\\"}\"\nuntil loadResponseWithoutMap\n", timeoutMs: 60000);
            Assert.Contains("\"locationId\":\"loc-other\",\"locationName\":\"\",\"error\":\"success\",\"msg\":\"loadResponseWithoutMap\",\"rooms\":[]", r.Out);
        }

        /// <summary>When the phone's map editor exits, the app destroys the SmartThings client it created.</summary>
        [Fact]
        public void ExitDestroysTheSmartThingsClient()
        {
            var r = Run.Start("071", new[] { "mode=mapView" }, Home(),
                "wait 5000\nevent appdata.receive app=stmap \"data={\\\"type\\\":\\\"exit\\\",\\\"version\\\":2,\\\"mobileDeviceId\\\":\\\"phone-1\\\",\\\"locationId\\\":\\\"loc-home\\\"}\"\nuntil ClientFinalize Done\n", timeoutMs: 60000);
            Assert.Contains("ClientDestroy Done Successfully", r.Err);
            Assert.DoesNotContain("ClientDestroy failed", r.Err);
        }

        /// <summary>Bixby's "show camera" action answers success and opens the cameras view playing that camera.</summary>
        [Fact]
        public void BixbyShowCameraOpensTheCameraView()
        {
            var r = Run.Start("071", new string[0], Home("caller=org.tizen.voice-client"),
                "wait 5000\nmessage bixby action=com.quavilor.tv.iot-dashboard.action.BIXBY_SHOW_CAMERA deviceId=dev-cam\nuntil iotplayer: play\ndump\n");
            Assert.Contains("bixby: com.quavilor.tv.iot-dashboard.action.BIXBY_SHOW_CAMERA", r.Out);
            Assert.Contains("\"result_code\": \"SUCCESS\"", r.Out);
            Assert.Contains("iotplayer: play", r.Out);
            Assert.Contains("Banner \"ViewAllCameras\"", r.Out);
        }

        /// <summary>Right and Left on the only camera of the cameras view wrap around to that camera; the view stays open.</summary>
        [Fact]
        public void RightAndLeftOnTheOnlyCameraStayInTheCameraView()
        {
            var r = Run.Start("071", new string[0], Home("caller=org.tizen.voice-client"),
                "wait 5000\nmessage bixby action=com.quavilor.tv.iot-dashboard.action.BIXBY_SHOW_CAMERA deviceId=dev-cam\nuntil iotplayer: play\nkey Right\nkey Left\nwait 1000\ndump\n");
            Assert.DoesNotContain("unhandled exception", r.Err);
            Assert.Contains("Banner \"ViewAllCameras\"", r.Out);
        }

        /// <summary>An IR device found while the soundbar setting allows it is added hidden and announced; the notification's button opens the remote test popup.</summary>
        [Fact]
        public void IrDetectionNotifiesAndOpensTheTestPopup()
        {
            var settings = new[]
            {
                "iotcloud.data=" + Data("iot_home.json"),
                "network.type=Wifi",
                "memory/easysetup_mediator/message={\"soundbar_availability\":1}",
                "appid=com.quavilor.tv.smartthings-partial-app",
            };
            var r = Run.Start("128", new[] { "mode=ir_detection", "db_app_status=AppLaunched", "data=" + File.ReadAllText(Data("ir_detected.json")).Trim() }, settings,
                "until notification: posted 1\nevent notification.response type=Primary\nwait 2000\ndump\n");
            Assert.Contains("iot: request legacyir add_device codeset=A0B1C2D3E4F5", r.Out);
            Assert.Contains("notification: posted 1 app=com.quavilor.tv.smartthings-partial-app", r.Out);
            Assert.Contains("text=\"COM_SID_YES\"", r.Out);
            Assert.Contains("TV_SID_DEVICEGRAPH_MIX_CANOV_REMOTE_TEST_CONTORL_DEVICE", r.Out);
        }

        /// <summary>The lower button of the air conditioner's temperature pair sends its own command, though both buttons share one caption.</summary>
        [Fact]
        public void TheLowerTemperatureButtonSendsMinus()
        {
            var settings = new[] { "iotcloud.data=" + Data("iot_home.json"), "network.type=Wifi", "appid=com.quavilor.tv.smartthings-partial-app" };
            var r = Run.Start("128", new[] { "mode=ir_control", "data=" + File.ReadAllText(Data("ir_device.json")).Trim() }, settings,
                "wait 3000\nkey Right\nkey Down\nkey Return\nwait 1500\n");
            Assert.Contains("iot: request legacyir ir_command codeset=AC_1234 device_type=Air Conditioner ir_command=MINUS", r.Out);
        }
    }
}
