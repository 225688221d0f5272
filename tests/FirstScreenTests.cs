using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The first screens of issue 16, run through the launcher as their programs start: the
    /// virtual remote (095 with its presentation VRView.dll, 213) and the PC-on-screen workspace
    /// (008 with ImplNUIPConScreen.dll, 045).
    /// </summary>
    public class FirstScreenTests
    {
        static void CleanHome(string package)
        {
            string home = "/home/owner/apps_rw/" + package + "/";
            if (Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }
            Directory.CreateDirectory(home + "data");
            Directory.CreateDirectory(home + "shared/trusted");
        }

        [Fact]
        public void VirtualRemoteStartsHiddenAndItsFirstResumeLoadsTheSettings()
        {
            string root = Run.NewRoot();
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.virtual-remote",
                // A hotel TV (B2B): the hotel's component package with the settings root stays in.
                "com.quavilor/featureconf/ep.eden_for_b2btv.support=true",
                "com.quavilor/featureconf/ai_tech.support=off",
            };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.ep.coba.hotel", QuickSettingsHost.Package(root, "hotel", new[] { "CompHotel.dll" })));
            CleanHome("com.quavilor.tv.virtual-remote");

            var run = Run.Start("095_ComQuavilorTVVirtualRemote", new string[0], settings.ToArray(), "wait 14000\ndump\nquit\n", root);

            Assert.Contains("transparent hidden", run.Out);
            Assert.DoesNotContain("window: raise", run.Out);
            Assert.Contains("Load all nodes!!", run.Err);
            Assert.Contains("TextLabel \"s/setting.layer.picturemode\" text=\"SID_PICTURE_MODE\"", run.Out);
        }
    }
}
