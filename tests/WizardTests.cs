using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>A wizard app hands its life-cycle to WizardManager (204), which loads the activity its wizard JSON lists and shows its pages.</summary>
    public class WizardTests
    {
        /// <summary>The activity DLL of the installed activity package is loaded; Return moves through its pages (074's connected-source screen second), Back goes back, and Return past the last page ends the wizard.</summary>
        [Fact]
        public void WizardHostShowsTheActivityPagesAndKeysMoveThroughThem()
        {
            string package = Path.Combine(System.AppContext.BaseDirectory, "wizard", "com.example.hotplugwizard");
            var run = Run.Start("examples/204_WizardHost", new[] { "type=HOTPLUG_SETUP", "uri=" + Path.Combine(Run.Repo, "examples", "204_WizardHost", "wizard-hotplug.json") }, new[]
            {
                "appid=com.example.wizardhost",
                "app.com.example.hotplugwizard.metadata.http://developer.quavilor.com/tizen/metadata/support-wizard-activity=true",
                "package.com.example.hotplugwizard.path=" + package,
                "package.com.example.hotplugwizard.privileges=http://tizen.org/privilege/internal/default/platform",
            }, "wait 1500\ndump\nkey Return\nwait 1500\ndump\nkey XF86Back\nwait 1500\nkey Return\nwait 1500\nkey Return\nwait 1500\nkey Return\nwait 1500\n");

            string[] dumps = run.Out.Split("Window size=");
            Assert.Contains("ButtonBasicText \"NextButton\"", dumps[1]);
            Assert.Contains("TextLabel \"\" text=\"Connect a device to an HDMI port.\"", dumps[1]);
            Assert.Contains("ConnectedSourceNotificationScreen \"ConnectedSourceNotificationScreen\"", dumps[2]);
            Assert.Contains("TextLabel \"\" text=\"HDMI 1\"", dumps[2]);
            Assert.Contains("message: org.tizen.wizard/WizardPort cmd=notifyPrevPage data=hotplug_guide", run.Out);
            Assert.Contains("message: org.tizen.wizard/WizardPort cmd=notifyNextPage data=hotplug_done", run.Out);
            Assert.Contains("window: lower", run.Out);
            Assert.Equal(0, run.Code);
        }

        private static Run StartHost(string type, string input)
        {
            string package = Path.Combine(System.AppContext.BaseDirectory, "wizard", "com.example.hotplugwizard");
            return Run.Start("examples/204_WizardHost", new[] { "type=" + type, "uri=" + Path.Combine(Run.Repo, "examples", "204_WizardHost", "wizard-hotplug.json") }, new[]
            {
                "appid=com.example.wizardhost",
                "app.com.example.hotplugwizard.metadata.http://developer.quavilor.com/tizen/metadata/support-wizard-activity=true",
                "package.com.example.hotplugwizard.path=" + package,
                "package.com.example.hotplugwizard.privileges=http://tizen.org/privilege/internal/default/platform",
            }, input);
        }

        /// <summary>A setup kind that has no built-in JSON of its own (network setup) starts from the uri it is given.</summary>
        [Fact]
        public void SetupKindWithoutItsOwnJsonStartsFromTheGivenUri()
        {
            var run = StartHost("NETWORK_SETUP", "wait 1500\ndump\n");

            Assert.Contains("TextLabel \"\" text=\"Connect a device to an HDMI port.\"", run.Out);
            Assert.DoesNotContain("KeyNotFoundException", run.Err);
            Assert.Equal(0, run.Code);
        }

        /// <summary>During first-boot setup, Back on the first page keeps the wizard there, and Return then still moves to the next page.</summary>
        [Fact]
        public void FirstBootBackOnTheFirstPageLeavesTheWizardAbleToMove()
        {
            var run = StartHost("PNP_SETUP", "wait 1500\nkey XF86Back\nwait 1500\nkey Return\nwait 1500\ndump\n");

            Assert.Contains("message: org.tizen.wizard/WizardPort cmd=notifyNextPage data=hotplug_connected_source", run.Out);
            Assert.Contains("TextLabel \"\" text=\"HDMI 1\"", run.Out);
            Assert.Equal(0, run.Code);
        }
    }
}
