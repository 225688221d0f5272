/*
 * Runs the ambient walkthrough (152), the screen saver content (174) and the ambient content
 * example (041) through Run.Start, with scripts of keys, waits, dumps and messages. Each test
 * checks the dumps in standard output and the log in standard error. Where a test compares dumps,
 * it drops carriage returns and splits the output on each dump's "Window size=" header, so every
 * piece can be matched on its own. The screen saver test serves a one-shot JSON answer from a
 * local HttpListener. The content-app tests place an AmbientDesignTool.xml in the res folder of a
 * fresh root that the run is started in.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>The ambient walkthrough (152), the screen saver content (174) and a content app on the ambient SDK (096/041).</summary>
    public class AmbientTests
    {
        /// <summary>
        /// Every walkthrough run sets the home UI as the first screen, the app that the
        /// first-launch test sees it hand over to.
        /// </summary>
        const string FirstScreen = "db/first_screen/type=com.quavilor.tv.csfs";

        [Fact]
        public void WalkthroughShowsTheNftPagesReadsThemAndMovesWithTheArrows()
        {
            // tts=1 turns on reading aloud, so each page's step and text appear as tts lines;
            // Right goes to page 2 and Back returns to page 1.
            var run = Run.Start("152", new[] { "LaunchType=nft" }, new[] { FirstScreen, "db/setting/accessibility/tts=1" },
                "wait 1500\nkey Right\nwait 1500\ndump\nkey XF86Back\nwait 1500\ndump\n");

            // Dropping carriage returns lets the patterns ending in \n match whatever line endings
            // the run printed.
            string output = run.Out.Replace("\r", "");
            // The NFT set has three pages; each page is read as it appears.
            int first = output.IndexOf("tts: TV_SID_MIX_STEP_OF_KR_BLANK 1 3,TV_SID_HOMELS_CBOCT_DIGITAL_CONTENT_CAN");
            int second = output.IndexOf("tts: TV_SID_MIX_STEP_OF_KR_BLANK 2 3,TV_SID_HOMELS_MIX_CBOCT_EXPLORE_VARIOUS_CONTENT");
            Assert.True(first >= 0 && second > first, output);
            // Searching from page 2's line finds page 1 being read again after Back.
            Assert.True(output.IndexOf("tts: TV_SID_MIX_STEP_OF_KR_BLANK 1 3", second) > second);
            // Right shows the left arrow; Back to the first page hides it again.
            string[] dumps = output.Split("Window size=");
            // After Right the arrow line ends at its screen position, without the opacity=0 it
            // carries after Back.
            Assert.Contains("FrameImageBox \"ArrowL\" pos=0,36 size=32x32 screen=0,36\n", dumps[1]);
            Assert.Contains("FrameImageBox \"ArrowL\" pos=0,36 size=32x32 screen=0,36 opacity=0", dumps[2]);
        }

        [Fact]
        public void WalkthroughHandsOverToTheFirstScreenOnAFirstLaunchAndOtherwiseExits()
        {
            // With the home UI as caller, Back on the first page launches the home UI on the art
            // category.
            var first = Run.Start("152", new[] { "LaunchType=nft" }, new[] { FirstScreen, "caller=com.quavilor.tv.csfs" },
                "wait 1500\nkey XF86Back\nuntil launch: com.quavilor.tv.csfs\n");
            Assert.Contains("launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default switch_page=d/art.category", first.Out);

            // Without that caller, Exit only lowers the window and starts the exit timer; nothing
            // is launched.
            var later = Run.Start("152", new[] { "LaunchType=nft" }, new[] { FirstScreen }, "wait 1500\nkey XF86Exit\nuntil OnExitTimer\n");
            Assert.DoesNotContain("launch:", later.Out);
            Assert.Contains("OnExitTimer", later.Err);
            Assert.Contains("window: lower", later.Out);
        }

        [Fact]
        public void WalkthroughShowsTheNotAvailableToastForThreeSeconds()
        {
            // The toast is dumped 100 ms after the key and again 3100 ms later, 3200 ms in all,
            // past its three seconds.
            var run = Run.Start("152", new[] { "LaunchType=nft" }, new[] { FirstScreen },
                "wait 1500\nkey XF86AndroidMenu\nwait 100\ndump\nwait 3100\ndump\n");

            string[] dumps = run.Out.Replace("\r", "").Split("Window size=");
            Assert.Contains("PopupToast \"Popup Toast\"", dumps[1]);
            Assert.Contains("text=\"TV_SID_AMBIENT_NOT_AVAILABLE\"", dumps[1]);
            Assert.DoesNotContain("PopupToast", dumps[2]);
        }

        [Fact]
        public void ScreenSaverContentDrawsOverATransparentWindowWithTheWeatherLogoAndEndsOnTerminate()
        {
            // Port 0 picks a free loopback port, which is read and released for the listener's
            // prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string logo = "http://127.0.0.1:" + port + "/logo.png";
            using var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Answers exactly one request, with a cp_icon that points back at this listener;
            // disposing the listener at the end of the test ends a GetContext that is still
            // waiting, with HttpListenerException.
            var serving = new Thread(() =>
            {
                try
                {
                    var context = server.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("{\"rsp\":{\"stat\":\"OK\",\"cp_icon\":\"" + logo + "\"}}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                }
            });
            serving.Start();
            // The design-tool file under the run's root turns on the weather server, whose answer
            // supplies the logo.
            string root = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(root, "res"));
            File.WriteAllText(Path.Combine(root, "res", "AmbientDesignTool.xml"),
                "<AmbientApp author=\"a\" company=\"c\" appId=\"ambient.sample\" enableWeatherServer=\"true\" />");

            // The README's settings: the server alone (the client header goes under its default name).
            var run = Run.Start("174", new string[0],
                new[] { "curl.server=http://127.0.0.1:" + port, "db/comss/countrycode=US" },
                "wait 1500\ndump\nmessage LifestyleContentScreenSaver cmd=terminate\nuntil window: lower\n", root);

            string output = run.Out.Replace("\r", "");
            // The first output line is the window itself: 1920x1080, transparent, with the screen
            // saver's hints.
            Assert.StartsWith("Window size=1920x1080 bg=transparent transparent hints=wm.comp.win.effect.enable=1,wm.policy.win.system.ui.type=screensaver", output);
            Assert.Contains("GLSurfaceView \"\" pos=0,0 size=1920x1080", output);
            // The logo sits 50 px from the bottom-right corner.
            Assert.Contains("ImageView \"\" image=\"" + logo + "\" pos=1870,1030", output);
            // The terminate message ends the run, with the lowered window as the last output.
            Assert.EndsWith("window: lower\n", output);
            // The log shows the data being read from the given root and the update timer starting.
            Assert.Contains("Load Data From [" + root, run.Err);
            Assert.Contains("InitUpdateTimer", run.Err);
            Assert.Contains("action = terminate", run.Err);
            // The surface draws on request only (RenderWhenDirty), and draws its first frame when it is shown.
            Assert.Matches("gl: [1-9][0-9]* frames drawn", run.Err);
        }

        [Fact]
        public void ContentAppTalksToTheAmbientHostOverAmbientMessage()
        {
            string root = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(root, "res"));
            // A design-tool file holding only the app id.
            File.WriteAllText(Path.Combine(root, "res", "AmbientDesignTool.xml"), "<AmbientApp appId=\"ambient.sample\" />");

            // AmbientVersion=3.0 with no settings; after PrepareContent the script sends a
            // ConfigUpdate whose backslash-escaped quotes reach the app as plain JSON, then a
            // Right key through TemplateAppKey.
            var run = Run.Start("examples/041_AmbientContentExample", new[] { "AmbientVersion=3.0" }, null,
                "until Event=PrepareContent\n" +
                "message AmbientMessage Event=ConfigUpdate Value={\\\"config_id\\\":\\\"orientation_changed\\\",\\\"datas\\\":{\\\"orientation\\\":\\\"Portrait\\\"}}\n" +
                "message AmbientMessage Event=TemplateAppKey Value=Right\nuntil KEY RECEIVED!\n", root);

            // The app opens the exchange by sending PrepareContent to the ambient host's port.
            Assert.Contains("message: org.tizen.ambientapp/AmbientMessage Event=PrepareContent", run.Out);
            Assert.Contains("OnConfigUpdated: {\"config_id\":\"orientation_changed\",\"datas\":{\"orientation\":\"Portrait\"}}", run.Err);
            Assert.DoesNotContain("Parsing Error", run.Err);
            Assert.Contains("KEY RECEIVED!", run.Err);
        }

        /// <summary>The phone's settings with an alarm hour of one digit: the city and the alarm time are both saved.</summary>
        [Fact]
        public void PhoneSettingsWithAOneDigitAlarmHourAreSaved()
        {
            string root = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(root, "res"));
            // Mobile and last settings are on, with the defaults city=Paris and an empty time.
            File.WriteAllText(Path.Combine(root, "res", "AmbientDesignTool.xml"),
                "<AmbientApp appId=\"ambient.sample\" enableMobileSetting=\"true\" enableLastSetting=\"true\">" +
                "<CustomSetting key=\"city\" value=\"Paris\" /><CustomSetting key=\"time\" value=\"\" /></AmbientApp>");

            // With thing_status=1 set, the script waits for get_app_version and then sends the
            // phone's set_content_value with city Seoul and the one-digit hour in 8:30.
            Run.Start("examples/041_AmbientContentExample", new[] { "AmbientVersion=3.0" }, new[] { "memory/iot/thing/thing_status=1" },
                "until get_app_version\n" +
                "message iot channel=contentsapp \"data={'request':'set_content_value','template_app_id':'ambient.sample','config':[{'city':'Seoul'},{'time':'8:30'}]}\"\n" +
                "until set_content_value\n", root);

            // The config is saved in the root's shared/trusted folder.
            string saved = File.ReadAllText(Path.Combine(root, "shared", "trusted", "configvalue.json"));
            Assert.Contains("Seoul", saved);
            // The hour 8 is saved padded as 08:30, after a date of two, two and four digits.
            Assert.Matches("\"time\": \"[0-9]{2}/[0-9]{2}/[0-9]{4} 08:30\"", saved);
        }
    }
}
