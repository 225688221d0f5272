using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The hotel first screen (031) started by its host (examples/031_HotelFirstScreen):
    /// 031's ExternalMain gives the init data, CoBA loads the presentation ImplNUI.dll (034's home)
    /// that runs the home and hands its lifecycle to 031's Program.
    /// </summary>
    [Collection("HomeSidebarDB")]
    public class HotelFirstScreenTests
    {
        const string Host = "examples/031_HotelFirstScreen";
        const string Csfs = "/home/owner/apps_rw/com.quavilor.tv.csfs/";
        const string Clone = "/opt/usr/apps/org.tizen.ephotel-cloning/data/Clone/";

        // A B2B set that starts the first screen at boot, with no wizard running.
        static readonly string[] Hotel =
        {
            "appid=com.quavilor.tv.csfs",
            "com.quavilor/featureconf/product.b2b_option_support=true",
            "db/menu/smart_hub/ontvsetting/auto_start=1",
            "memory/wizard/wizard_mode=OFF",
        };

        /// <summary>The first screen's folders emptied, its boot marks gone, the window manager ready.</summary>
        static void Fresh()
        {
            foreach (string dir in new[] { Csfs, "/opt/usr/apps/org.tizen.ephotel-cloning" })
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            File.Delete("/tmp/firstscreen_ready");
            File.Delete("/tmp/firstscreen_done");
            Directory.CreateDirectory(Csfs + "data");
            Directory.CreateDirectory(Csfs + "shared/data");
            File.WriteAllText("/run/.wm_ready", "");
        }

        /// <summary>The media category shows (the home's components installed, the terms agreed): the home has a category to focus.</summary>
        static IEnumerable<string> MediaCategory()
        {
            File.WriteAllText(Csfs + "data/.categoryCache.1", "1\ntrue\n1\nd/media.category\nEOFCOBA\n");
            return QuickSettingsHost.Install("com.quavilor.tv.coba.newhome", QuickSettingsHost.Package(Run.NewRoot(), "newhome", new[] { "CompHome.dll" }))
                .Append("db/homedatacontrol/disclaimeragrees={\"tnc\":\"TRUE\",\"pp\":\"TRUE\"}");
        }

        static Run Start(string input, params string[] settings)
        {
            return Run.Start(Host, new string[0], Hotel.Concat(settings).ToArray(), input);
        }

        static void InOrder(string text, params string[] lines)
        {
            int at = -1;
            foreach (string line in lines)
            {
                at = text.IndexOf(line, at + 1);
                Assert.True(at >= 0, line + "\n" + text);
            }
        }

        [Fact]
        public void TheHostStartsTheFirstScreenWhoseTreeHoldsItsCategoriesAndALocaleChangeUpdatesIt()
        {
            Fresh();
            // The category list kept from the server (CoBA's file: version, home rec, count, items).
            File.WriteAllText(Csfs + "data/.categoryCache.1", "1\ntrue\n2\nd/hotel.category\nd/media.category\nEOFCOBA\n");
            var run = Start("until setting: memory/volt/firstscreen_state=1\nlocale ko_KR\nwait 1500\nquit\n",
                "db/homedatacontrol/disclaimeragrees={\"tnc\":\"TRUE\",\"pp\":\"TRUE\"}");

            Assert.Contains("AllocInstance ImplNUI.dll (com.quavilor.tv.coba.edenview)", run.Err);
            // Shown at boot: the home's window rises and 031's OnShow marks it shown.
            InOrder(run.Out, "window: raise", "setting: memory/volt/firstscreen_state=1");
            Assert.Contains("CSFS Show Status Show, ret True", run.Err);
            // The B2B set starts the context-aware service.
            Assert.Contains("ContextAwareManager.InitService True", run.Err);
            InOrder(run.Err, "(NULL -> s/firstscreen -> s/privacy_app)", "(NULL -> s/firstscreen -> d/hotel.category)",
                "(NULL -> s/firstscreen -> d/media.category)", "(NULL -> s/firstscreen -> d/menu.category)", "(NULL -> s/firstscreen -> d/logo)",
                "changedLocale : ko_KR", "Sync TVService cache because of locale changed.", "UpdateItem : d/hotel.category");
        }

        [Fact]
        public void WithoutB2BOptionSupportTheFirstScreenStillStartsTheContextAwareService()
        {
            Fresh();
            var run = Start("until setting: memory/volt/firstscreen_state=1\nwait 1000\nquit\n",
                "com.quavilor/featureconf/product.b2b_option_support=false");

            Assert.Contains("B2bOptionSupport is false, don't set menu visibility.", run.Err);
            Assert.Contains("ContextAwareManager.InitService True", run.Err);
        }

        [Fact]
        public void TheHomeDrawsTheFirstScreensTilesTheKeysMoveTheFocusOverThemAndOKSelectsOne()
        {
            Fresh();
            File.WriteAllText(Csfs + "data/.categoryCache.1", "1\ntrue\n2\nd/hotel.category\nd/media.category\nEOFCOBA\n");
            // The home's components (the media and menu categories) and the hotel's (the settings in the menu).
            string root = Run.NewRoot();
            var settings = QuickSettingsHost.Install("com.quavilor.tv.coba.newhome", QuickSettingsHost.Package(root, "newhome", new[] { "CompHome.dll" }))
                .Concat(QuickSettingsHost.Install("com.quavilor.ep.coba.hotel", QuickSettingsHost.Package(root, "hotel", new[] { "CompHotel.dll" })))
                .Concat(new[] { "db/homedatacontrol/disclaimeragrees={\"tnc\":\"TRUE\",\"pp\":\"TRUE\"}", "com.quavilor/featureconf/ai_tech.support=off" });
            var run = Start("until setting: memory/volt/firstscreen_state=1\nwait 1500\ndump\nkey Down\nwait 300\ndump\nkey Return\nwait 1000\nquit\n", settings.ToArray());

            // The hotel category, whose component no package holds here, is in the tree but hidden.
            Assert.Contains("AddViewModel [s/firstscreen] - [d/hotel.category]", run.Err);
            string[] dumps = run.Out.Split("Window size=");
            Assert.True(dumps.Length == 3, run.Out + run.Err);
            Assert.Matches("CategoryTileView [^\n]*\\[focused\\](\n.*){0,5}text=\"SID_MEDIA\"", dumps[1]);
            Assert.Matches("CompositeTileView [^\n]*(\n.*){0,5}text=\"COM_SID_ACCESSIBILITY_CAFEB_MENU\"", dumps[1]);
            Assert.Matches("CategoryTileView [^\n]*\\[focused\\](\n.*){0,5}text=\"COM_SID_SETTINGS\"", dumps[2]);
            Assert.Contains("OnSelected ID:s/setting", run.Err);
        }

        [Fact]
        public void OnASmartMonitorExternalMainGivesNoInitDataAndNothingStarts()
        {
            Fresh();
            var run = Start("quit\n", "com.quavilor/featureconf/product.smart_monitor_feature_support=true");

            Assert.Contains("This is Smart Monitor, HotelFS component should not be loaded.", run.Err);
            Assert.DoesNotContain("AllocInstance", run.Err);
            Assert.DoesNotContain("window:", run.Out);
        }

        [Fact]
        public void AppControlsHideAndShowItAndTheEntryPointDecidesWhetherTheHotelHomeTakesTheFocus()
        {
            Fresh();
            var run = Start("until setting: memory/volt/firstscreen_state=1\nappcontrol default pause=1\nuntil setting: memory/volt/firstscreen_state=0\n" +
                "appcontrol default entry_point=source_key\nresume\nuntil setting: memory/volt/firstscreen_state=1\n" +
                "appcontrol default pause=1\nuntil setting: memory/volt/firstscreen_state=0\n" +
                "appcontrol default entry_point=smarthub_key\nresume\nuntil setting: memory/volt/firstscreen_state=1\n" +
                "appcontrol default delete_private_data=true\nuntil contextaware: ResetData\nquit\n");

            InOrder(run.Out, "window: lower", "setting: memory/volt/firstscreen_state=0", "window: raise", "setting: memory/volt/firstscreen_state=1",
                "window: lower", "window: raise", "contextaware: ResetData");
            // Only the Smart Hub key, booting and cold booting hand the focus to the hotel home app.
            InOrder(run.Err, "CSFS Show Status Hide", "CheckFocusable - entry_point : source_key", "SetFocusToHomeApp - needFocusToHotelHome : false",
                "CheckFocusable - entry_point : smarthub_key", "Cannot change to any HotelHome App.",
                "because of delete_private_data and FirstScreenState 1", "Deleting user history");
        }

        /// <summary>The hotel's show decision is the one the home follows; its own controller decides nothing more.</summary>
        [Fact]
        public void DeletingPrivateDataLeavesTheHiddenFirstScreenHidden()
        {
            Fresh();
            var run = Start("until setting: memory/volt/firstscreen_state=1\nappcontrol default pause=1\nuntil setting: memory/volt/firstscreen_state=0\n" +
                "appcontrol default delete_private_data=true\nuntil contextaware: ResetData\nwait 500\nquit\n", MediaCategory().ToArray());

            Assert.Contains("because of delete_private_data and FirstScreenState 0", run.Err);
            string hidden = run.Out.Substring(run.Out.IndexOf("setting: memory/volt/firstscreen_state=0"));
            Assert.DoesNotContain("window: raise", hidden);
            Assert.DoesNotContain("firstscreen_state=1", hidden);
        }

        [Fact]
        public void TheClonePortAnswersRestoreAndBackupRequests()
        {
            Fresh();
            File.WriteAllText(Csfs + "shared/data/.hotelSettingLayerCache", "quick settings");
            string path = "path=" + Clone;
            var run = Start("until setting: memory/volt/firstscreen_state=1\n" +
                "message EpCloneMessagePort externalRequest=request_clone_restore " + path + "\n" +
                "message EpCloneMessagePort externalRequest=request_clone_backup " + path + "\n" +
                "message EpCloneMessagePort externalRequest=request_clone_restore " + path + "\nwait 1000\nquit\n",
                "caller=org.tizen.ephotel-cloning");

            // Nothing to restore before the backup; the backup holds the quick settings that the restore copies back.
            InOrder(run.Out, "message: org.tizen.ephotel-cloning/EpCloneMessagePort response_clone=failed\n",
                "message: org.tizen.ephotel-cloning/EpCloneMessagePort response_clone=success\n",
                "message: org.tizen.ephotel-cloning/EpCloneMessagePort response_clone=success\n");
            Assert.Equal("quick settings", File.ReadAllText(Clone + "CSFS/.hotelSettingLayerCache"));
        }

        [Fact]
        public void BixbyOpensAndClosesTheFirstScreenItsQuickSettingsAndTheContentsBrowser()
        {
            Fresh();
            var run = Start("until setting: memory/volt/firstscreen_state=1\n" +
                "message bixby actionId=tvLauncher.Open item=QuickSettings action=open\n" +
                "message bixby actionId=tvLauncher.Close item=ContentsBrowser action=close\nuntil setting: memory/volt/firstscreen_state=0\n" +
                "message bixby actionId=tvLauncher.Open item=QuickSettings action=open\n" +
                "message bixby actionId=tvLauncher.Open item=ContentsBrowser action=open\nuntil window: raise\nresume\n" +
                "until setting: memory/volt/firstscreen_state=1\nwait 500\nquit\n",
                "caller=org.tizen.voice-client");

            // Shown, the quick settings get the focus; hidden, the first screen is launched at them.
            InOrder(run.Out, "launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default FocusToSystemByKey=settings\n",
                "window: lower", "launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default entry_point=settings\n", "window: raise");
            // The contents browser asked for while hidden opens once the first screen shows.
            InOrder(run.Err, "Hide CSFS", "Open CSFS", "bixbyContentsBrowserOpen : True", "GetComponents:d/media.category");
        }

        /// <summary>
        /// The contents browser asked for by voice while the first screen shows: the home
        /// loads the media category's page and tells the first screen it is ready, which launches
        /// itself with contentbrowser=1.
        /// </summary>
        [Fact]
        public void BixbysContentsBrowserLoadsTheMediaPageAndTheFirstScreenLaunchesItOnce()
        {
            Fresh();
            var settings = MediaCategory().Append("caller=org.tizen.voice-client");
            var run = Start("until setting: memory/volt/firstscreen_state=1\nwait 1500\n" +
                "message bixby actionId=tvLauncher.Open item=ContentsBrowser action=open\nuntil contentbrowser=1\nwait 500\nquit\n", settings.ToArray());

            InOrder(run.Err, "parentTile = d/media.category", "CONTENTS_BROWSER_READY");
            Assert.Single(run.Out.Split('\n'), line => line == "launch: com.quavilor.tv.csfs http://tizen.org/appcontrol/operation/default contentbrowser=1");
        }

        [Fact]
        public void ASmartHubResetKeepsOnlyTheFilesOfTheNoDeleteCommand()
        {
            Fresh();
            // The TV key cache is one the core names through no_delete_on_smarthub_reset.
            File.WriteAllText(Csfs + "data/.tvkeyCache.1", "");
            File.WriteAllText(Csfs + "data/stale.cache", "");
            File.WriteAllText(Csfs + "shared/data/.hotelSettingLayerCache", "");
            var run = Start("until setting: memory/volt/firstscreen_state=1\nsetting memory/volt/firstscreen_dialog=0\nwait 1000\nquit\n");

            Assert.Contains("[Add] .tvkeyCache.1 is added in noResetFiles", run.Err);
            Assert.Contains("OnFirstScreenReset 0", run.Err);
            Assert.True(File.Exists(Csfs + "data/.tvkeyCache.1"), run.Err);
            Assert.False(File.Exists(Csfs + "data/stale.cache"));
            Assert.False(File.Exists(Csfs + "shared/data/.hotelSettingLayerCache"));
        }
    }
}
