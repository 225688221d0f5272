using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The page plug-ins as the PC-on-screen first screen (008 with 045) loads them
    /// from its package: its category becomes 130's page (ViewPluginPagePConScreen.dll), whose
    /// rows draw the package's tiles through 210's tile plug-ins.
    /// </summary>
    public class PagePluginTests
    {
        [Fact]
        public void PcOnScreenPageShowsTheWorkspaceTilesMovesTheFocusAndLaunchesTheSelectedOne()
        {
            string root = Run.NewRoot();
            const string app = "com.quavilor.tv.coba.pconscreen";
            var settings = new List<string>
            {
                "appid=" + app,
                "caller=com.quavilor.tv.csfs",
                // Preloaded, resumed once its rows are in; the disclaimer is agreed.
                "launch.background=true",
                "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree=1",
                "app." + app + ".metadata.http://developer.quavilor.com/tizen/metadata/support-view-plugin=true",
            };
            settings.AddRange(QuickSettingsHost.Install(app, QuickSettingsHost.Package(root, "pconscreen", new[]
            {
                "CompPConScreen.dll", "ResourcePConScreen.dll", "TextResourcePConScreen.dll", "ViewPluginPagePConScreen.dll", "ViewPluginPConScreen.dll",
            })));
            string home = "/home/owner/apps_rw/" + app + "/";
            if (Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }
            Directory.CreateDirectory(home + "data");
            Directory.CreateDirectory(home + "shared/trusted");
            File.WriteAllText("/run/.wm_ready", "");

            var run = Run.Start("008_TizenTvAppFirstScreen", new[] { "default", "mode=pc", "launch_type=normal" }, settings.ToArray(),
                "wait 12000\nresume\nwait 2000\nkey Down\nwait 1000\nkey Right\nwait 1000\ndump\nkey Return\nuntil launch: org.tizen.remotepc\nquit\n", root);

            Assert.Contains("Create page PConScreenMultiMediaLayer for d/pconscreencategory", run.Err);
            Assert.Contains("text=\"COM_SID_REMOTE_CBJAN_WINDOWS_PC\"", run.Out);
            // Down from the header to the Windows tile, Right to the Mac tile (its focused icon).
            Assert.Contains("image=\"" + root + "/pconscreen/res/pcontv_tile_logo_mac_f.png\"", run.Out);
            Assert.Contains("launch: org.tizen.remotepc http://tizen.org/appcontrol/operation/default __K_RELOCATE_BELOW=" + app + " pctype=Mac", run.Out);
        }
    }
}
