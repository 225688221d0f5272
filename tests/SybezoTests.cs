using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class SybezoTests
    {
        const string TvName = "db/menu/network/devicename/tv_name=Living Room TV";

        /// <summary>Work mode with USB-C: the Wireless tab shows its guide with the TV's name; Right selects Wired and its guide.</summary>
        [Fact]
        public void ShowsTheGuideWithTheTVsNameOnWirelessAndWiredTabs()
        {
            var run = Run.Start("009", new string[0], new[]
            {
                TvName,
                "com.quavilor/featureconf/workmode.support=true",
                "com.quavilor/featureconf/product.usb_typec_dp_alt_mode_support=true",
            }, "dump\nkey Right\ndump\n");

            var dumps = Regex.Split(run.Out, "^Window size=", RegexOptions.Multiline);
            Assert.Equal(3, dumps.Length);
            Assert.Matches("TextTileSingleLine .*\\[focused\\]\\n(.*\\n){5}.*text=\"COM_SID_WIRELESS\"", dumps[1]);
            Assert.Contains("text=\"COM_TV_SID_MIX_REMOTE_WORKSAPCE_TV_NAME Living Room TV\"", dumps[1]);
            Assert.DoesNotContain("COM_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE", dumps[1]);
            Assert.Matches("TextTileSingleLine .*\\[focused\\]\\n(.*\\n){5}.*text=\"COM_SID_WIRED\"", dumps[2]);
            Assert.Contains("text=\"COM_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE COM_SID_SMNT_CASEP_USB_C\"", dumps[2]);
            Assert.DoesNotContain("Living Room TV", dumps[2]);
        }

        /// <summary>A hotel TV starts the mirroring state on resume and stops it on pause.</summary>
        [Fact]
        public void StartsMirroringOnResumeAndStopsItOnPauseOnAHotelTV()
        {
            var run = Run.Start("009", new string[0], new[] { TvName, "com.quavilor/featureconf/product.b2b_option_support=true" }, "dump\n");

            string output = run.Out.Replace("\r", "");
            int start = output.IndexOf("setting: memory/remoteworkspace/state=1\n");
            int shown = output.IndexOf("Window size=");
            int stop = output.IndexOf("setting: memory/remoteworkspace/state=0\n");
            Assert.True(start >= 0 && start < shown && shown < stop, output);
            Assert.Contains("settings: com.quavilor.tv.sybezo disables picturesize,pip,setup,broadcasting", output);
        }

        /// <summary>Back on the close button (a TV without the mirroring flags) lowers the window and exits before the next command.</summary>
        [Fact]
        public void BackOnTheCloseButtonExits()
        {
            var run = Run.Start("009", new string[0], new[] { TvName }, "key XF86Back\ndump\n");

            Assert.Contains("window: lower", run.Out);
            Assert.DoesNotContain("Window size=", run.Out);
            Assert.DoesNotContain("memory/remoteworkspace/state", run.Out);
            Assert.Contains("OnTerminate", run.Err);
        }
    }
}
