using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The first screens, run through the launcher as their programs start: the
    /// virtual remote (095 with its presentation VRView.dll, 213) and the PC-on-screen workspace
    /// (008 with ImplNUIPConScreen.dll, 045).
    /// </summary>
    public class FirstScreenTests
    {
        internal static void CleanHome(string package)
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
            // The setting items reach the presentation; no launch asked for a pad, so none shows.
            Assert.Contains("AddItem s/setting.layer.picturemode parent=s/setting.layer", run.Err);
            Assert.DoesNotContain("settingList", run.Out);
        }

        [Fact]
        public void WorkspacePreloadedInWorkModeListsItsCategoryTilesHiddenAndRedrawsOnALocaleChange()
        {
            string root = Run.NewRoot();
            // The workspace package as a TV installs it: its components and resources in shared/res.
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.coba.pconscreen",
                // The platform preloads the app: it is created in the background, not resumed.
                "launch.background=true",
            };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.tv.coba.pconscreen",
                QuickSettingsHost.Package(root, "pconscreen", new[] { "CompPConScreen.dll", "ResourcePConScreen.dll", "TextResourcePConScreen.dll" })));
            CleanHome("com.quavilor.tv.coba.pconscreen");
            File.WriteAllText("/run/.wm_ready", "");

            var run = Run.Start("008_TizenTvAppFirstScreen", new[] { "default", "workmode=workmode", "preloadapp=true" }, settings.ToArray(),
                "wait 15000\ndump\nlocale ko_KR\nwait 2000\nquit\n", root);

            // The category's rows and tiles (018's components) reach the presentation's page model
            // and the category becomes the page; the preloaded window stays hidden.
            Assert.Contains("AddItem d/pconscreen@device under d/pconscreencategory", run.Err);
            Assert.Contains("AddItem d/pconscreen.layer.tile@windows under d/pconscreen.layer@howtouse", run.Err);
            Assert.Contains("Switch to COM_SID_WORKSPACE_CBDEC_WORKSPACE id = d/pconscreencategory", run.Err);
            Assert.Contains("Window size=1920x1080 bg=transparent hidden", run.Out);
            // The locale change sends the redraw and the components' texts are read again.
            string afterLocale = run.Err.Substring(run.Err.IndexOf("NUIApp.OnLocaleChanged"));
            Assert.Contains("SendPSEvent e : LanguageChanged", afterLocale);
            Assert.Contains("UpdateItem : d/pconscreencategory", afterLocale);
        }

        [Fact]
        public void TheWorkModePageDrawnByTheHomesMediaPageListsTheSavedRemotePCs()
        {
            string root = Run.NewRoot();
            const string app = "com.quavilor.tv.coba.pconscreen";
            const string viewPlugin = "http://developer.quavilor.com/tizen/metadata/support-view-plugin";
            var settings = new List<string>
            {
                "appid=" + app,
                "com.quavilor/featureconf/workmode.support=true",
                "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree=1",
                "app." + app + ".metadata." + viewPlugin + "=true",
                // The home's package brings the page plug-in that draws the work category (a MultiMediaLayer).
                "app.com.quavilor.tv.csfs.metadata." + viewPlugin + "=true",
                "package.com.quavilor.tv.csfs.sharedres=" + Path.Combine(QuickSettingsHost.Package(root, "csfs", new[] { "ViewPluginPageEdenview.dll" }), "shared", "res"),
                "remotepc.0.name=Office PC", "remotepc.0.user=kim", "remotepc.0.host=pc.example", "remotepc.0.protocol=1",
                "remotepc.1.name=Studio Mac", "remotepc.1.user=lee", "remotepc.1.host=mac.example", "remotepc.1.protocol=2",
            };
            settings.AddRange(QuickSettingsHost.Install(app, QuickSettingsHost.Package(root, "pconscreen",
                new[] { "CompPConScreen.dll", "ResourcePConScreen.dll", "TextResourcePConScreen.dll", "ViewPluginPConScreen.dll" })));
            CleanHome(app);
            File.WriteAllText("/run/.wm_ready", "");

            var run = Run.Start("008_TizenTvAppFirstScreen", new[] { "default", "workmode=workmode", "launch_type=normal" }, settings.ToArray(),
                "wait 15000\ndump\nquit\n", root);

            Assert.Contains("Create page MultiMediaLayer for d/pconscreencategory", run.Err);
            // The page shows the rows the presentation was given: the two PCs' tiles with their users.
            string page = run.Out.Substring(run.Out.IndexOf("Layout \"MultiMediaLayer\""));
            Assert.Contains("TextLabel \"\" text=\"kim\"", page);
            Assert.Contains("TextLabel \"\" text=\"lee\"", page);
        }
    }
}
