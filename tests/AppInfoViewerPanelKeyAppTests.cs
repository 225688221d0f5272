/*
 * Drives the app info viewer and the panel key app with scripted keys, then checks the launches
 * and the dumped view tree. For the viewer it looks at the labels and the auto-update radio items;
 * for the panel key app, at source switching. Settings feed each program values such as the boot
 * status, version replies and a JSON source list.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The starts of the two UI fragments, 002 (app info viewer) and 051 (panel key app), through the launcher.</summary>
    public class AppInfoViewerPanelKeyAppTests
    {
        [Fact]
        public void AppInfoViewerShowsTheInstalledAppsInfoAndChecksTheChosenItem()
        {
            var run = Run.Start("002", new string[0], new[]
            {
                "db/comss/infolinkversion=T-INFOLINK2024-1012",
                "memory/was/boot_status=8",
                "app.com.quavilor.tizen.app-upgrader.running=1",
                "app.com.quavilor.tizen.update-client.reply.sesV=3.2.1",
                "app.com.quavilor.tizen.update-client.reply.sesApiLevel=7",
            }, "key Right\nkey Return\ndump\nquit\n");

            // The viewer asks the update client for its info with getInfo, and the five values set
            // above each appear as a text label.
            Assert.Contains("launch: com.quavilor.tizen.update-client http://tizen.org/appcontrol/operation/default getInfo=getInfo", run.Out);
            foreach (var text in new[] { "T-INFOLINK2024-1012", "Done", "Running", "3.2.1", "7" })
            {
                Assert.Contains("TextLabel \"\" text=\"" + text + "\"", run.Out);
            }
            // Return on the focused Off item checks it and unchecks On: only a checked item's indicator shows.
            string item = "RadioItem \"WASAppAutoUpdateItems\"[^\n]*\n\\s*View \"Indicator\"[^\n]*?( hidden)?\n\\s*TextLabel \"Text\" text=\" (On|Off)\"";
            // Group 1 matches when the indicator line ends in " hidden", group 2 is the item's On
            // or Off text; matches come in dump order, so On is listed first.
            var indicators = Regex.Matches(run.Out, item).Select(m => m.Groups[2].Value + (m.Groups[1].Success ? " hidden" : " shown")).ToArray();
            Assert.Equal(new[] { "On hidden", "Off shown" }, indicators);
        }

        [Fact]
        public void AppInfoViewerKeepsNotStartWhileTheBootStatusStaysBelowThree()
        {
            // Boot status moves from 1 to 2 while the program runs, and the status must still read
            // Not Start after both.
            var run = Run.Start("002", new string[0], new[] { "memory/was/boot_status=1" },
                "wait 500\nsetting memory/was/boot_status=2\nwait 500\ndump\nquit\n");

            Assert.Contains("TextLabel \"\" text=\"Not Start\"", run.Out);
        }

        [Fact]
        public void AppInfoViewerShowsTheDebugInfoWithNoStoredMacAndFailedPreinstallLists()
        {
            // Features are set to NONE and RESERVED_18 and RESERVED_30 hold fail replies. After
            // two Right and Return pairs, the test expects no unhandled exception and the entry
            // numbered 29 in the output.
            var run = Run.Start("002", new string[0], new[]
            {
                "com.quavilor/featureconf/epop.webid=NONE",
                "com.quavilor/featureconf/emanual.app_id=NONE",
                "was.config.RESERVED_18={\"response\":{\"status\":\"fail\",\"errordata\":{\"code\":\"E1\",\"message\":\"down\"}}}",
                "was.config.RESERVED_30={\"response\":{\"status\":\"fail\",\"errordata\":{\"code\":\"E1\",\"message\":\"down\"}}}",
            }, "key Right\nkey Return\nkey Right\nkey Return\ndump\nquit\n");

            Assert.DoesNotContain("unhandled exception", run.Err);
            Assert.Contains("[29] server_preinstall_app_list", run.Out);
        }

        [Fact]
        public void PanelKeyAppMovesThroughTheSourcesWithThePanelEnterKey()
        {
            var run = Run.Start("051", new string[0], new[]
            {
                "com.quavilor/featureconf/product.connectivity.rf_tuner_support=true",
                "tv.source=Port1HDMI",
                "keycode.XF86PanelEnter=900",
                "sourcelist=[{\"sourceType\":1,\"detectedName\":\"TV\"},{\"sourceType\":17,\"detectedName\":\"HDMI1\"},{\"sourceType\":18,\"editName\":\"Game%20Box\",\"detectedName\":\"HDMI2\"}]",
            }, "key XF86PanelEnter\nkey XF86PanelEnter\nquit\n");

            // Keeps only the viewer app's launch lines, one per panel Enter press.
            var launches = run.Out.Split('\n').Where(l => l.StartsWith("launch: org.tizen.tv-viewer")).ToArray();
            Assert.Equal(2, launches.Length);
            // The edit name Game%20Box must arrive decoded. The first press lands on the entry
            // after HDMI1, and the second wraps round to the first entry, TV.
            Assert.Contains("change_source=18 sourceName=Game Box mbrIndex", launches[0]);
            Assert.Contains("change_source=1 sourceName=TV", launches[1]);
        }

        [Fact]
        public void WithTheHomeOsdShownThePanelEnterKeyStillSwitchesTheSource()
        {
            // Unlike the test above, rf tuner support is not set and firstscreen_state=1. The
            // press must still switch to sourceType 18, which has no edit name and so goes by its
            // detected name HDMI2.
            var run = Run.Start("051", new string[0], new[]
            {
                "tv.source=Port1HDMI",
                "keycode.XF86PanelEnter=900",
                "memory/volt/firstscreen_state=1",
                "sourcelist=[{\"sourceType\":1,\"detectedName\":\"TV\"},{\"sourceType\":17,\"detectedName\":\"HDMI1\"},{\"sourceType\":18,\"detectedName\":\"HDMI2\"}]",
            }, "key XF86PanelEnter\ndump\nquit\n");

            Assert.Contains("launch: org.tizen.tv-viewer http://tizen.org/appcontrol/operation/default change_source=18 sourceName=HDMI2", run.Out);
            Assert.Contains("RootLayout \"FiveWayGuidanceInvisibleContentPage\"", run.Out);
        }
    }
}
