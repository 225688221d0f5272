using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Multi View: the setup app (102) that builds a layout and launches it through the
    /// ScreenOnScreen library (052), and the MultiScreen program (151). The saved layouts live in
    /// the multiscreen package's shared folder, as on the TV, so the tests that save layouts (this
    /// class, FluxRulesTests) run one after another.
    /// </summary>
    [Collection("MultiViewSaves")]
    public class MultiViewTests
    {
        const string SaveFolder = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.multiscreen/shared/trusted/";
        const string MultiScreenHome = "/home/owner/apps_rw/com.quavilor.tv.multiscreen/";

        internal static string[] SetupSettings(int views, params string[] more)
        {
            var list = new List<string>
            {
                "appid=com.quavilor.tv.multiviewsetupapp",
                "com.quavilor/featureconf/multiview.num_of_views=" + views,
                "sourcelist=[{\"sourceType\":0,\"detectedName\":\"TV\",\"connectionState\":true},{\"sourceType\":13,\"detectedName\":\"HDMI1\",\"editName\":\"Game Box\",\"connectionState\":true}]",
            };
            list.AddRange(more);
            return list.ToArray();
        }

        /// <summary>A save file holding the given layouts (two screens: the TV and HDMI1).</summary>
        internal static void SaveLayouts(params string[] names)
        {
            Directory.CreateDirectory(SaveFolder);
            var items = new List<string>();
            foreach (var name in names)
            {
                items.Add("{\"name\":\"" + name + "\",\"LayoutId\":\"L_Screen2_DEFAULT_LL\",\"style\":1,\"mledStyle\":0,\"applist\":[" +
                    "{\"appid\":\"org.tizen.tv-viewer\",\"appname\":\"TV\",\"sourcetype\":\"TV\"}," +
                    "{\"appid\":\"org.tizen.tv-viewer-sub1\",\"appname\":\"Game Box\",\"sourcetype\":\"HDMI1\"}]}");
            }
            File.WriteAllText(SaveFolder + "mmosavefile", "{\"version\":\"1.0.0.0\",\"savelist\":[" + string.Join(",", items) + "]}");
        }

        [Fact]
        public void APresetLaunchListsTheLayoutsOfTheViewsTheFeatureAllows()
        {
            SaveLayouts();
            var run = Run.Start("102", new[] { "Style=Sports", "LayoutData=L_Screen2_DEFAULT_LL", "ReturnComponentID=s/multiscreen.preset" },
                SetupSettings(2), "wait 300\ndump\nquit\n");

            Assert.Contains("BodyGridHItem \"Item-0-L_Screen2_DEFAULT_LL\"", run.Out);
            Assert.Contains("BodyGridHItem \"Item-1-L_PIP_LS_TOPRIGHT_LL\"", run.Out);
            Assert.DoesNotContain("L_Screen3_DEFAULT_LLL", run.Out);
        }

        [Fact]
        public void FourViewsAddTheThreeAndFourScreenLayouts()
        {
            SaveLayouts();
            var run = Run.Start("102", new[] { "Style=MMO" }, SetupSettings(4), "wait 300\ndump\nquit\n");

            Assert.Contains("\"Item-2-L_Screen3_DEFAULT_LLL\"", run.Out);
            Assert.Contains("\"Item-5-L_Screen4_EVEN_LLLL\"", run.Out);
        }

        [Fact]
        public void EachScreenGetsASourceByTheRemoteAndMultiViewIsLaunchedWithThem()
        {
            SaveLayouts();
            // The two-screen layout, the TV on screen 1, HDMI1 ("Game Box") on screen 2, then Save.
            var run = Run.Start("102", new[] { "Style=MMO" }, SetupSettings(4), "wait 300\nkey Return\nwait 200\nkey Return\nwait 200\nkey Return\nwait 200\nkey Return\nwait 500\nquit\n");

            Assert.Contains("launch: com.quavilor.tv.multiscreen http://tizen.org/appcontrol/operation/default LaunchBy=MVSetupApp LaunchData={\"launchby\":\"MMO\"", run.Out);
            Assert.Contains("{\"zone_pos\":1,\"app_id\":\"org.tizen.tv-viewer\"", run.Out);
            Assert.Contains("\"change_source\":\"HDMI1\"", run.Out);
            Assert.Contains("\"appname\": \"Game Box\"", File.ReadAllText(SaveFolder + "mmosavefile"));
        }

        [Fact]
        public void AFullSaveListOpensTheDeletePopupAndTheTickedLayoutIsDeleted()
        {
            SaveLayouts("Sports", "Games", "News");
            // Up from the buttons to the list, tick the first layout, Right to Delete, confirm.
            var run = Run.Start("102", new[] { "Style=MMO" }, SetupSettings(4), "wait 300\nkey Up\nkey Return\nkey Right\nkey Return\nwait 200\nkey Return\nwait 300\nquit\n");

            Assert.Contains("text=COM_TV_SID_DELETED_SUCCESSFULLY_KR_ED", run.Out);
            string saved = File.ReadAllText(SaveFolder + "mmosavefile");
            Assert.DoesNotContain("\"Sports\"", saved);
            Assert.Contains("\"Games\"", saved);
            Assert.Contains("\"News\"", saved);
        }

        [Fact]
        public void MagnificationRefusesTheLaunchWithAToastAndTheAppEnds()
        {
            SaveLayouts();
            var run = Run.Start("102", new[] { "Style=MMO" }, SetupSettings(4, "memory/menu/system/accessibility/graphiczoom=1"), "wait 300\ndump\nquit\n");

            Assert.Contains("launch: org.tizen.alert-syspopup http://tizen.org/appcontrol/operation/default type=toast text=TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW TV_SID_MULTI_VIEW_NAME_KR_REMOTE TV_SID_SETTINGS_CCJUL_MAGNIFICATION", run.Out);
            Assert.DoesNotContain("LayoutSelectPageRoot", run.Out);
        }

        [Fact]
        public void APresetLaunchWhileMakingALayoutReturnsToTheLayoutSelectPage()
        {
            SaveLayouts();
            // The first layout chosen (its source page is up), then a preset launch arrives.
            var run = Run.Start("102", new[] { "Style=MMO" }, SetupSettings(4),
                "wait 300\nkey Return\nwait 200\nappcontrol default Style=Sports LayoutData=L_Screen2_DEFAULT_LL\nwait 300\ndump\nquit\n");

            Assert.Matches("\"AppSourceSelectPageRoot\"[^\n]* hidden", run.Out);
        }

        [Fact]
        public void APresetWithoutLayoutDataShowsTheErrorPopupAndNoStyleEndsTheApp()
        {
            SaveLayouts();
            var noData = Run.Start("102", new[] { "Style=Sports" }, SetupSettings(4), "wait 300\ndump\nquit\n");
            var nothing = Run.Start("102", new string[0], SetupSettings(4), "wait 300\ndump\nquit\n");

            Assert.Contains("text=\"TV_SID_PRINCIPLE_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK_TRY\"", noData.Out);
            Assert.Contains("Abnormal ExtraData received", nothing.Err);
            Assert.DoesNotContain("RootLayout", nothing.Out);
        }

        /// <summary>
        /// A layout the setup app saves (under /opt/usr/home/owner/...) is in MSView's list of saved
        /// layouts when Multi View starts (it reads /home/owner/..., the same folder on the TV), and
        /// Multi View's reset wipes it.
        /// </summary>
        [Fact]
        public void ALayoutTheSetupAppSavedIsListedByMSViewAndWipedByTheReset()
        {
            const string Name = "COM_TV_SID_MLED_MIX_JUN_MY_MULTI_VIEW 1";
            const string MultiScreen = "appid=com.quavilor.tv.multiscreen";
            if (File.Exists(SaveFolder + "mmosavefile"))
            {
                File.Delete(SaveFolder + "mmosavefile");
            }
            // The setup app saves the two-screen layout (the multiscreen package installed), then launches Multi View.
            var setup = Run.Start("102", new[] { "Style=MMO" }, SetupSettings(4, "app.com.quavilor.tv.multiscreen.package=com.quavilor.tv.multiscreen"),
                "wait 300\nkey Return\nwait 200\nkey Return\nwait 200\nkey Return\nwait 200\nkey Return\nuntil launch: com.quavilor.tv.multiscreen\nquit\n");
            var view = Run.Start("151", new string[0], new[] { MultiScreen, "com.quavilor/featureconf/multiview.support=true", "com.quavilor/featureconf/multiview.num_of_views=2" },
                "until Key:" + Name + "\nquit\n", null, 60000);
            var reset = Run.Start("151", new string[0], new[] { MultiScreen, "db/multiscreen/reset/multiview=1" }, "quit\n");

            Assert.Contains("text=TV_SID_HOTEL_SAVED_SUCCESSFULLY", setup.Out);
            Assert.Contains("Key:" + Name, view.Err);
            Assert.Contains("setting: db/multiscreen/reset/multiview=0", reset.Out);
            Assert.DoesNotContain(Name, File.ReadAllText(SaveFolder + "mmosavefile"));
        }

        [Fact]
        public void MultiScreenEndsWhenTheFeatureIsOffAndMarksItUnsupported()
        {
            Directory.CreateDirectory(MultiScreenHome + "data");
            Directory.CreateDirectory(MultiScreenHome + "shared/trusted");
            Directory.CreateDirectory("/home/owner/share");
            File.Delete(MultiScreenHome + "data/not_support");

            var run = Run.Start("151", new string[0], new[] { "appid=com.quavilor.tv.multiscreen" }, "quit\n");

            Assert.Equal(0, run.Code);
            Assert.Contains("FMS multiview.suppoort is false", run.Err);
            Assert.True(File.Exists(MultiScreenHome + "data/not_support"));
        }

        [Fact]
        public void AFactoryResetResetsTheGuideCountsAndAResetRequestWipesTheSavedData()
        {
            Directory.CreateDirectory(MultiScreenHome + "data");
            Directory.CreateDirectory(MultiScreenHome + "shared/trusted");
            Directory.CreateDirectory("/home/owner/share");
            File.WriteAllText("/home/owner/share/multiviewfactorycount", "2");
            File.WriteAllText("/home/owner/share/multiviewservicecount", "1");
            string[] counts = { "appid=com.quavilor.tv.multiscreen", "db/factory/factory_reset_count=3", "db/factory/service_reset_count=1" };

            var reset = Run.Start("151", new string[0], counts, "quit\n");
            File.WriteAllText(MultiScreenHome + "shared/trusted/notes.txt", "n");
            var wipe = Run.Start("151", new string[0], new List<string>(counts) { "db/multiscreen/reset/multiview=1" }.ToArray(), "quit\n");

            Assert.Contains("setting: db/multiscreen/initial_guide_count=0", reset.Out);
            Assert.Contains("setting: db/multiscreen/add_view_guide_count=0", reset.Out);
            Assert.Equal("3", File.ReadAllText("/home/owner/share/multiviewfactorycount"));
            Assert.DoesNotContain("db/multiscreen/reset/multiview", reset.Out);
            Assert.False(File.Exists(MultiScreenHome + "shared/trusted/notes.txt"));
            Assert.Contains("setting: db/multiscreen/reset/multiview=0", wipe.Out);
        }

        [Fact]
        public void MultiScreenStartsWithTheMSViewPlugInAndItsContextualMenuLayerAsTheSystemLayer()
        {
            Directory.CreateDirectory(MultiScreenHome + "data");
            Directory.CreateDirectory(MultiScreenHome + "shared/trusted");
            Directory.CreateDirectory("/home/owner/share");

            var run = Run.Start("151", new string[0], new[] { "appid=com.quavilor.tv.multiscreen", "com.quavilor/featureconf/multiview.support=true" }, "wait 13000\ndump\nquit\n");

            Assert.Contains("AllocInstance MSView.dll", run.Err);
            // The contextual-menu layer (version 2) stands before the core's system layer (1).
            Assert.Contains("s/system.layer, 2, null", run.Err);
            // MSView's window layers and the root of its screens' layout.
            Assert.Contains("Layer \"MSViewPopup\"", run.Out);
            Assert.Contains("MVRootView \"[Root]\"", run.Out);
        }

        /// <summary>
        /// 151 launched by the setup app (102) with its launch data: the style and, screen by
        /// screen, the viewer and its source; the setup app on top of the TV viewer when Multi View starts.
        /// </summary>
        static Run LaunchMultiScreen(string style, int views, string[] sources, string input, params string[] more)
        {
            Directory.CreateDirectory(MultiScreenHome + "data");
            Directory.CreateDirectory(MultiScreenHome + "shared/trusted");
            Directory.CreateDirectory("/home/owner/share");
            var apps = new List<string>();
            for (int i = 0; i < sources.Length; i++)
            {
                string viewer = i == 0 ? "org.tizen.tv-viewer" : "org.tizen.tv-viewer-sub1";
                apps.Add("{\"zone_pos\":" + (i + 1) + ",\"app_id\":\"" + viewer + "\",\"source_info\":{\"app_id\":\"" + viewer + "\",\"change_source\":\"" + sources[i] + "\"}}");
            }
            string launchData = "{\"launchby\":\"MMO\",\"callerId\":\"launcher\",\"presetName\":\"\",\"style\":\"" + style + "\",\"mledStyle\":\"NONE\",\"runTime\":2,\"changedName\":false,\"app_list\":[" +
                string.Join(",", apps) + "],\"initialFocus\":0}";
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.multiscreen",
                "caller=com.quavilor.tv.multiviewsetupapp",
                "com.quavilor/featureconf/multiview.support=true",
                "com.quavilor/featureconf/multiview.num_of_views=" + views,
                "com.quavilor/featureconf/multiview.view_composition=1",
                "power.state=ON",
                // The TV shows its tuner when Multi View starts.
                "tv.source=TV",
                "app.com.quavilor.tv.multiviewsetupapp.running=4102",
                "app.org.tizen.tv-viewer.running=4101",
                "app.org.tizen.tv-viewer.metadata.multiview_support=true",
            };
            settings.AddRange(more);
            return Run.Start("151", new[] { "LaunchBy=MVSetupApp", "LaunchData=" + launchData }, settings.ToArray(), input);
        }

        [Fact]
        public void ALaunchFromTheSetupAppShowsTheTwoScreensGivesScreen2ItsSourceAndTheArrowsMoveTheFocus()
        {
            // What 102 launches for the two-screen layout: the TV on screen 1, HDMI1 on screen 2.
            var run = LaunchMultiScreen("L_Screen2_DEFAULT_LL", 2, new[] { "TV", "HDMI1" }, "wait 14000\nkey Right\nwait 500\ndump\nkey Left\nwait 500\ndump\nquit\n");

            Assert.Contains("virtualscreen: enable 0", run.Out);
            Assert.Contains("\"end\":{\"style\":\"CPAP_MM\"},\"status\":\"PostCondition\"", run.Out);
            Assert.Contains("MVLayoutView \"L_Screen2_DEFAULT_LL\"", run.Out);
            Assert.Contains("MVScreenView \"[VS1]\"", run.Out);
            Assert.Contains("MVScreenView \"[VS2]\"", run.Out);
            // Screen 2 gets its source from the launch data: the viewer is asked for HDMI1.
            Assert.Contains("launch: org.tizen.tv-viewer http://tizen.org/appcontrol/operation/default multiview_mode=port1hdmi", run.Out);
            // The focus starts on screen 1: Right moves its frame to screen 2, Left back to screen 1.
            string[] dumps = run.Out.Split("MVRootView \"[Root]\"");
            Assert.True(dumps[1].IndexOf("MVScreenFocusView") > dumps[1].IndexOf("MVScreenView \"[VS2]\""));
            Assert.InRange(dumps[2].IndexOf("MVScreenFocusView"), dumps[2].IndexOf("MVScreenView \"[VS1]\""), dumps[2].IndexOf("MVScreenView \"[VS2]\""));
            // The TV viewer's window moved to screen 1 is reported there: quitting hands back to it.
            Assert.Contains("setting: memory/multiscreen/info={\"mode\":\"off\",\"off_appid\":\"org.tizen.tv-viewer\"", run.Out);
            Assert.Equal(0, run.Code);
        }

        [Fact]
        public void TheScreenReaderSummaryOnEntrySpeaksEachScreenWithItsOwnApp()
        {
            // Entering with the screen reader on speaks every screen: screen 2 (HDMI1, no app of
            // its own) is not announced with screen 1's TV app.
            var run = LaunchMultiScreen("L_Screen2_DEFAULT_LL", 2, new[] { "TV", "HDMI1" }, "until tts: TV_SID_MULTI_VIEW_NAME_KR_REMOTE\nquit\n",
                "db/setting/accessibility/tts=1", "tts.screenreader=on");

            Assert.Contains("tts: TV_SID_MULTI_VIEW_NAME_KR_REMOTE, COM_SID_LEFTTV_SID_MULTIVIEW_CAAUG_SCRN, TV, ", run.Out);
            Assert.DoesNotContain("COM_SID_RIGHTTV_SID_MULTIVIEW_CAAUG_SCRN, TV", run.Out);
        }

        [Fact]
        public void AVoiceRequestToMoveTheFocusIsRefusedInPictureInPicture()
        {
            // The voice assistant (here the setup app, made the default assistant) asks to focus
            // screen 1 while the PIP layout is shown.
            var run = LaunchMultiScreen("L_PIP_SL_TOPLEFT_LL", 2, new[] { "TV", "HDMI1" },
                "until \"status\":\"PostCondition\"\nsetting db/multi-assistant/default_assistant_appid=com.quavilor.tv.multiviewsetupapp\nappcontrol default\nwait 500\n" +
                "message bixby actionId=tvControlLib.SetFocusInMultiView screenPosition=Zone1\nuntil bixby: tvControlLib.SetFocusInMultiView\nwait 200\nquit\n");

            string answer = run.Out.Substring(run.Out.IndexOf("bixby: tvControlLib.SetFocusInMultiView"));
            Assert.Contains("FAILURE", answer.Substring(0, answer.IndexOf("}")));
        }

        [Fact]
        public void AThreeScreenLaunchTakesItsLayoutFromTheShippedFilesAndShowsThreeScreens()
        {
            // What 102 launches for the three-screen layout: the TV, HDMI1 and HDMI2; each HDMI
            // source gets a viewer of its own.
            var run = LaunchMultiScreen("L_Screen3_DEFAULT_LLL", 4, new[] { "TV", "HDMI1", "HDMI2" }, "until \"status\":\"PostCondition\"\ndump\nquit\n",
                "com.quavilor/featureconf/multiview.tv_hdmi_seperation_support=true",
                "com.quavilor/featureconf/soc.num_of_simultaneous_supported_hdmi_rx=2");

            Assert.Contains("\"end\":{\"style\":\"ThreeScreen_None_Large_None\"},\"status\":\"PostCondition\"", run.Out);
            Assert.Contains("launch: org.tizen.tv-viewer-sub1 http://tizen.org/appcontrol/operation/default multiview_mode=port1hdmi", run.Out);
            Assert.Contains("launch: org.tizen.tv-viewer-sub2 http://tizen.org/appcontrol/operation/default multiview_mode=hdmi2", run.Out);
            // The viewers it launches into the resource center's zones show on screens 2 and 3.
            Assert.Contains("\"ScreenPosition\":\"SCREEN3\",\"AppId\":\"org.tizen.tv-viewer-sub2\"", run.Out);
            string layout = run.Out.Substring(run.Out.IndexOf("MVLayoutView \"L_Screen3_DEFAULT_LLL\""));
            layout = layout.Substring(0, layout.IndexOf("Layer \"MSViewReserved\""));
            Assert.Contains("MVScreenView \"[VS1]\"", layout);
            Assert.Contains("MVScreenView \"[VS2]\"", layout);
            Assert.Contains("MVScreenView \"[VS3]\"", layout);
        }

        [Fact]
        public void AThreeScreenLaunchWithoutHdmiSeparationGivesTheOneViewerAllSourcesAndQuitsBackToIt()
        {
            // Without a viewer for each HDMI source, the one TV viewer takes the sources: screen 3's
            // request finds it placed already and leaves that screen without an app.
            var run = LaunchMultiScreen("L_Screen3_DEFAULT_LLL", 4, new[] { "TV", "HDMI1", "HDMI2" }, "until \"status\":\"PostCondition\"\ndump\nquit\n");

            Assert.Contains("launch: org.tizen.tv-viewer http://tizen.org/appcontrol/operation/default multiview_mode=hdmi2", run.Out);
            Assert.DoesNotContain("launch: org.tizen.tv-viewer-sub", run.Out);
            Assert.Contains("MVScreenView \"[VS3]\"", run.Out);
            Assert.Contains("setting: memory/multiscreen/info={\"mode\":\"off\",\"off_appid\":\"org.tizen.tv-viewer\"", run.Out);
            Assert.DoesNotContain("NullReferenceException", run.Err);
            Assert.Equal(0, run.Code);
        }

        [Fact]
        public void AViewCompositionOtherThanOneOrTwoStillTurnsMultiViewOn()
        {
            // Neither screen is named the high-quality one: the info goes out without them.
            var run = LaunchMultiScreen("L_Screen2_DEFAULT_LL", 2, new[] { "TV", "HDMI1" }, "until memory/multiscreen/info\nquit\n",
                "com.quavilor/featureconf/multiview.view_composition=3");

            Assert.Contains("setting: memory/multiscreen/info={\"mode\":\"on\"", run.Out);
        }

        [Fact]
        public void ALaunchByASourceMSViewDoesNotKnowStillStartsMultiView()
        {
            Directory.CreateDirectory(MultiScreenHome + "data");
            Directory.CreateDirectory(MultiScreenHome + "shared/trusted");
            Directory.CreateDirectory("/home/owner/share");

            // The caller names a launch source that MSView has no name for: the launch goes on.
            var run = Run.Start("151", new[] { "LaunchBy=Home" },
                new[] { "appid=com.quavilor.tv.multiscreen", "com.quavilor/featureconf/multiview.support=true", "com.quavilor/featureconf/multiview.view_composition=1", "power.state=ON" },
                "until memory/multiscreen/info\nquit\n", null, 30000);

            Assert.Contains("setting: memory/multiscreen/info={\"mode\":\"on\"", run.Out);
        }

        [Fact]
        public void TheCompMultiScreenPackageIsLoadedByTheComponentLoaderAndCreatesItsSetupPreview()
        {
            const string Package = "com.quavilor.tv.coba.multiscreen";
            string hostHome = "/home/owner/apps_rw/com.quavilor.tv.coba.componenthost/";
            if (Directory.Exists(hostHome))
            {
                Directory.Delete(hostHome, true);
            }
            // The package's shared/res/ holds the component DLL and the resource DLLs it loads.
            string package = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(package, "shared", "res"));
            foreach (var dll in new[] { "CompMultiScreen.dll", "ResourceMultiScreen.dll", "TextResourceMultiScreen.dll" })
            {
                File.CreateSymbolicLink(Path.Combine(package, "shared", "res", dll), Path.Combine(System.AppContext.BaseDirectory, dll));
            }
            string[] settings =
            {
                "appid=com.quavilor.tv.coba.componenthost",
                "app." + Package + ".package=" + Package,
                "app." + Package + ".metadata.http://developer.quavilor.com/tizen/metadata/support-fs-external-component=true",
                "package." + Package + ".path=" + package,
                "com.quavilor/featureconf/multiview.support=true",
            };

            var run = Run.Start("examples/197_ComponentHost", new[] { "items=d/multiscreen" }, settings, "until EntityID(s/multiscreen.setuppreview.layer.tile)\nquit\n");

            Assert.Contains("[MVP] MultiScreen GetComponents", run.Err);
            Assert.Contains("[MVP] Construct CompMultiScreen", run.Err);
            Assert.Contains("EntityID(s/multiscreen.setuppreview.layer.tile)", run.Err);
        }
    }
}
