/*
 * Runs the screen saver over a content list of three app ids with a duration of 1 and a wait of
 * 2.4 seconds. It checks that app.a is launched first with a raise, that the window is hinted as a
 * screensaver and draws a full-screen black view, and that the apps cycle a, b, c, each terminated
 * before the next is launched.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class ScreenSaverTests
    {
        [Fact]
        public void LaunchesTheContentAppsInTurnOverABlackBackdrop()
        {
            string root = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(root, "res"));
            File.WriteAllText(Path.Combine(root, "res/ContentList.json"), "{\"duration\":1,\"contents\":[\"app.a\",\"app.b\",\"app.c\"]}");

            var run = Run.Start("173", new string[0], null, "dump\nwait 2400\n", root);

            string launches = "launch: app.a http://tizen.org/appcontrol/operation/default\nwindow: raise\n";
            // Carriage returns are stripped so the expected "\n" text matches.
            Assert.StartsWith(launches, run.Out.Replace("\r", ""));
            Assert.Contains("hints=wm.policy.win.system.ui.type=screensaver", run.Out);
            Assert.Contains("    View \"\" pos=0,0 size=1920x1080 screen=0,0 bg=black", run.Out);
            Assert.Contains("terminate: app.a\nlaunch: app.b http://tizen.org/appcontrol/operation/default\nterminate: app.b\nlaunch: app.c", run.Out.Replace("\r", ""));
            Assert.Contains("Delete bg view done", run.Err);
        }
    }
}
