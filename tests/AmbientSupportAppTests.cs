/*
 * Starts program 001 in different launch styles and checks what it draws, the messages it sends
 * and when it exits. It judges only by the run's output, error log and exit code. Each test passes
 * the launch style as a launch argument, plus a short script that waits, dumps the window tree or
 * sends a message.
 */
using System.Diagnostics;
using Xunit;

namespace Tests
{
    public class AmbientSupportAppTests
    {
        [Fact]
        public void WelcomeStartClosesTheCurtainsThenTellsTheAmbientApp()
        {
            var run = Run.Start("001", new[] { "launchstyle=welcomestart" }, null, "until Status=AnimFinished\ndump\n");

            Assert.Contains("message: org.tizen.ambientapp/AmbientSupportMessage Status=AnimFinished", run.Out);
            // The two black views each cover half of the 1920x1080 screen, one at y=0 and one at
            // y=540 (540+540=1080).
            Assert.Contains("      View \"\" pos=0,0 size=1920x540 screen=0,0 bg=black", run.Out);
            Assert.Contains("      View \"\" pos=0,0 size=1920x540 screen=0,540 bg=black", run.Out);
        }

        [Fact]
        public void BLMarkerFillsTheScreenWhiteWithTheMarker()
        {
            var run = Run.Start("001", new[] { "launchstyle=blmarker", "mode=left" }, null, "dump\n");

            Assert.Contains("Window size=1920x1080 bg=white transparent opaque", run.Out);
            Assert.Matches("View \"\" image=\"[^\"]*/res//marker/marker_tv_left.png\" pos=0,0 size=1920x1080 screen=0,0 bg=white", run.Out);
        }

        [Fact]
        public void BlackScreenOnShowsABlackFullScreenView()
        {
            var run = Run.Start("001", new[] { "launchstyle=blackscreen", "mode=on" }, null, "dump\n");

            Assert.Contains("    View \"\" pos=0,0 size=1920x1080 screen=0,0 bg=black", run.Out);
        }

        [Fact]
        public void BlackScreenOffExits()
        {
            // The wait gives the program 3000 ms to quit on its own before the dump; exit code 0
            // and a dump with no Window line show it ended normally.
            var run = Run.Start("001", new[] { "launchstyle=blackscreen", "mode=off" }, null, "wait 3000\ndump\n");

            Assert.Equal(0, run.Code);
            Assert.DoesNotContain("Window", run.Out);
        }

        [Fact]
        public void BlackScreenWithoutAModeDoesNothing()
        {
            var run = Run.Start("001", new[] { "launchstyle=blackscreen" }, null, "dump\n");

            Assert.DoesNotContain("NullReferenceException", run.Err);
            Assert.DoesNotContain("bg=black", run.Out);
        }

        [Fact]
        public void AmbientWakeupExitsAfterFiveSeconds()
        {
            var clock = Stopwatch.StartNew();
            var run = Run.Start("001", new[] { "launchstyle=blackscreen", "mode=on" }, null, "message ScreenAPI.AmbientappWakeup value=1\nwait 9000\ndump\n");

            Assert.Contains("EXIT IDLER", run.Err);
            Assert.DoesNotContain("Window", run.Out);
            // The clock also counts start-up. Since the script waits 9000 ms after the message, an
            // elapsed time under 8500 ms shows the program ended by itself, and at least 5000 ms
            // shows it sat out its delay.
            Assert.InRange(clock.ElapsedMilliseconds, 5000, 8500);
        }
    }
}
