using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The virtual remote (095) shows the pads of its presentation (213): a launch's
    /// request picks the pad (AppEntry, KeyPadCheck), KeyPadMgr shows it, FocusMgr takes its keys,
    /// EntityMgr hands the setting items' focus and selection to the components, and the voice
    /// guide's texts print as "tts:". The remote is preloaded first (launch_mode=init), as the TV does.
    /// </summary>
    public class VirtualRemoteTests
    {
        /// <summary>A hotel TV with the voice guide on, the hotel's component package and the remote's own package (213's res/).</summary>
        static string[] Settings(string root, string res = null)
        {
            var settings = new List<string>
            {
                "appid=com.quavilor.tv.virtual-remote",
                "com.quavilor/featureconf/ep.eden_for_b2btv.support=true",
                "com.quavilor/featureconf/ai_tech.support=off",
                "systemsettings.UiAccessibilityScreenReaderState=true",
                "avoc.picturemodes=65536,65537,65538",
                "avoc.picturemode=65537",
                "com.quavilor/featureconf/product.motion_plus_supported=true",
            };
            settings.AddRange(QuickSettingsHost.Install("com.quavilor.ep.coba.hotel", QuickSettingsHost.Package(root, "hotel", new[] { "CompHotel.dll" })));
            Directory.CreateDirectory(Path.Combine(root, "vrview", "shared"));
            Directory.CreateSymbolicLink(Path.Combine(root, "vrview", "shared", "res"), res ?? Path.Combine(Run.Repo, "213_TizenTvAppCoBAVRViewNUI", "res"));
            settings.Add("package.com.quavilor.tv.coba.vrview.path=" + Path.Combine(root, "vrview"));
            FirstScreenTests.CleanHome("com.quavilor.tv.virtual-remote");
            return settings.ToArray();
        }

        [Fact]
        public void SettingLaunchShowsTheSettingItemsAndOkSelectsTheFocusedOne()
        {
            string root = Run.NewRoot();
            var run = Run.Start("095_ComQuavilorTVVirtualRemote", new[] { "default", "launch_mode=init" }, Settings(root),
                "wait 14000\nappcontrol default type=SETTING\nuntil tts: COM_BDP_SID_SOUND_MODE_TEXT\ndump\n"
                + "key Down\nuntil tts: SID_PICTURE_MODE\nkey Return\nuntil avoc: SetPictureMode\nquit\n", root);

            // The setting pad shows the components' visible items, the first one focused and read.
            Assert.Contains("setting: db/function-osd/virtualremote_states={\"name\":\"SETTING\", \"state\":\"show\", \"type\":\"setting\"}", run.Out);
            Assert.Contains("TextLabel \"s/setting.layer.soundoutput\" text=\"COM_BDP_SID_SOUND_MODE_TEXT\" pos=0,0 size=960x60 screen=0,696 [focused]", run.Out);
            Assert.Contains("TextLabel \"s/setting.layer.picturemode\" text=\"SID_PICTURE_MODE\" pos=0,60", run.Out);
            Assert.DoesNotContain("TextLabel \"s/setting.layer.multiview\"", run.Out);
            // Down moves to the picture mode, read with its place among its modes; OK selects it:
            // the next mode is set.
            Assert.Contains("tts: SID_PICTURE_MODE, COM_SID_STANDARD_KR_PICTURE_MALEID, COM_ITEM. COM_TV_SID_MIX_OF 2 3. ", run.Out);
            Assert.Contains("Entity.Selected: s/setting.layer.picturemode", run.Err);
            Assert.Contains("avoc: SetPictureMode Movie", run.Out);
        }

        [Fact]
        public void NumberLaunchShowsThePinPadWhoseButtonsSendTheirKeysUntilBackHidesIt()
        {
            string root = Run.NewRoot();
            var run = Run.Start("095_ComQuavilorTVVirtualRemote", new[] { "default", "launch_mode=init" }, Settings(root),
                "until window: lower\nappcontrol default type=number_zip tts=skip\nuntil tts: TV_SID_CONTROL_CBSEP_ON_SCREEN_NUMBER_PAD\ndump\n"
                + "key Right\nuntil tts: TV_SID_POPUP_INDEX_TWO\nkey Return\nuntil virtualkey:\nkey XF86Back\nuntil pad.show.state=False\ndump\nquit\n", root);

            // number_zip with the skip flag asks for the PIN pad: its buttons, the highlight on 1.
            Assert.Contains("tts: TV_SID_CONTROL_CBSEP_ON_SCREEN_NUMBER_PAD TV_SID_POPUP_INDEX_ONE", run.Out);
            Assert.Contains("CustomButton \"NUM1_BTN\" image=\"" + root + "/vrview/shared/res/images/button_focused.png\"", run.Out);
            Assert.Contains("CustomButton \"DONE_BTN\"", run.Out);
            // Right moves the focus to 2 (read out); OK sends its key; Back hides the pad.
            Assert.Contains("tts: TV_SID_POPUP_INDEX_TWO,COM_TV_SID_BUTTON", run.Out);
            Assert.Contains("virtualkey: VirtualRemote 11 Click", run.Out);
            Assert.Contains("setting: db/function-osd/virtualremote_states={\"name\":\"NUM_PIN\", \"state\":\"hide\", \"type\":\"none\"}", run.Out);
            string after = run.Out.Substring(run.Out.LastIndexOf("Window size="));
            Assert.Contains("hidden", after.Split('\n')[0]);
            Assert.DoesNotContain("CustomButton", after);
        }

        /// <summary>
        /// Each way of choosing a pad reaches a layout of its name: the number pad that
        /// KeyPadCheck.DecideKeyLayout settles (full), an option pad (OptionKeyLayouts), and the colour,
        /// secret and playback pads (the black remote's layouts). Right moves over the pad's buttons (read
        /// out), OK sends the focused one's key, Back hides the pad.
        /// </summary>
        [Fact]
        public void EachPadKindShowsItsLayoutWhoseButtonsSendTheirKeys()
        {
            string root = Run.NewRoot();
            var settings = new List<string>(Settings(root)) { "com.quavilor/featureconf/sc_type=8" };
            string input = "until window: lower\n";
            foreach (var (type, reading) in new[] { ("full", "TV_SID_POPUP_INDEX_TWO"), ("OPT_DEFAULT", "SID_VOICE_GREEN"), ("color", "SID_VOICE_GREEN"),
                ("secret", "TV_SID_POPUP_INDEX_TWO"), ("playback_mheg", "SID_PAUSE") })
            {
                input += "appcontrol default type=" + type + "\nuntil pad.show.state=True\ndump\nkey Right\nuntil tts: " + reading
                    + ",COM_TV_SID_BUTTON\nkey Return\nuntil virtualkey:\nkey XF86Back\nuntil pad.show.state=False\n";
            }
            var run = Run.Start("095_ComQuavilorTVVirtualRemote", new[] { "default", "launch_mode=init" }, settings.ToArray(), input + "quit\n", root);

            // What a pad printed from its show to its hide.
            string Pad(string name)
            {
                int show = run.Out.IndexOf("{\"name\":\"" + name + "\", \"state\":\"show\"");
                Assert.True(show >= 0, name + " not shown");
                return run.Out.Substring(show, run.Out.IndexOf("{\"name\":\"" + name + "\", \"state\":\"hide\"", show) - show);
            }
            string number = Pad("NUM_DEFAULT");
            Assert.Contains("CustomButton \"NUM1_BTN\" image=\"" + root + "/vrview/shared/res/images/button_focused.png\"", number);
            Assert.Contains("tts: TV_SID_POPUP_INDEX_TWO,COM_TV_SID_BUTTON", number);
            Assert.Contains("virtualkey: VirtualRemote 11 Click", number);
            string option = Pad("OPT_DEFAULT");
            Assert.Contains("tts: TV_SID_CONTROL_CBSEP_ON_SCREEN_OPTION_PAD SID_VOICE_RED,COM_TV_SID_BUTTON", option);
            Assert.Contains("CustomButton \"C_COLOR_BLUE_BTN\"", option);
            Assert.Contains("virtualkey: VirtualRemote 407 Click", option);
            string colour = Pad("color");
            Assert.Contains("CustomButton \"C_MORE_INFO_BTN\"", colour);
            Assert.Contains("tts: SID_VOICE_GREEN,COM_TV_SID_BUTTON", colour);
            Assert.Contains("virtualkey: VirtualRemote 407 Click", colour);
            string secret = Pad("secret");
            Assert.Contains("CustomButton \"NUM0_BTN\"", secret);
            Assert.DoesNotContain("DONE_BTN", secret);
            Assert.Contains("virtualkey: VirtualRemote 11 Click", secret);
            string playback = Pad("playback");
            Assert.Contains("CustomButton \"PLAY_BTN\" image=\"" + root + "/vrview/shared/res/images/button_focused.png\"", playback);
            Assert.Contains("CustomButton \"C_RETURN_BTN\"", playback);
            Assert.Contains("tts: SID_PAUSE,COM_TV_SID_BUTTON", playback);
            Assert.Contains("virtualkey: VirtualRemote 127 Click", playback);
            Assert.DoesNotContain("No layout file", run.Err);
        }

        /// <summary>
        /// A launch whose layout the remote's package lacks (here a package with only the PIN
        /// pad's) ends without a pad, and AppEntry does not mark a pad shown.
        /// </summary>
        [Fact]
        public void LaunchWithoutItsLayoutEndsWithNoPadMarkedShown()
        {
            string root = Run.NewRoot();
            string res = Path.Combine(root, "pinonly");
            Directory.CreateDirectory(Path.Combine(res, "layout"));
            File.Copy(Path.Combine(Run.Repo, "213_TizenTvAppCoBAVRViewNUI", "res", "layout", "NUM_PIN.xml"), Path.Combine(res, "layout", "NUM_PIN.xml"));
            var run = Run.Start("095_ComQuavilorTVVirtualRemote", new[] { "default", "launch_mode=init" }, Settings(root, res),
                "until window: lower\nappcontrol default type=number\nuntil No layout file\nwait 1000\ndump\nquit\n", root);

            Assert.Contains("No layout file " + root + "/vrview/shared/res/layout/NUM_SPIN.xml", run.Err);
            Assert.DoesNotContain("pad.show.state=True", run.Out);
            string after = run.Out.Substring(run.Out.LastIndexOf("Window size="));
            Assert.Contains("hidden", after.Split('\n')[0]);
        }

        /// <summary>
        /// The setting pad's row shows its item's new value after OK (EntityMgr hands over a new
        /// object with the update), and an item that the core hides (disable_comp, a request that shows
        /// the setting pad again) leaves the pad.
        /// </summary>
        [Fact]
        public void SettingRowShowsTheNewValueAfterOkAndAHiddenItemLeaves()
        {
            string root = Run.NewRoot();
            var run = Run.Start("095_ComQuavilorTVVirtualRemote", new[] { "default", "launch_mode=init" }, Settings(root),
                "wait 14000\nappcontrol default type=SETTING\nuntil tts: COM_BDP_SID_SOUND_MODE_TEXT\nkey Down\nkey Down\nkey Down\nuntil tts: SID_SOUND_MODE\n"
                + "key Return\nuntil update! s/setting.layer.soundmode\nwait 500\ndump\nappcontrol default disable_comp=s/setting.layer.picturemode\nuntil tts: COM_BDP_SID_SOUND_MODE_TEXT\n"
                + "dump\nquit\n", root);

            Assert.Contains("avoc: SetSoundMode Amplify", run.Out);
            string selected = run.Out.Substring(run.Out.IndexOf("Window size="));
            Assert.Contains("TextLabel \"s/setting.layer.soundmode\" text=\"SID_SOUND_MODE\" pos=0,180 size=960x60 screen=0,876 [focused]\n"
                + "                  TextLabel \"subtitle\" text=\"COM_SID_AMPLIFY\"", selected);
            string hidden = run.Out.Substring(run.Out.LastIndexOf("Window size="));
            Assert.DoesNotContain("s/setting.layer.picturemode", hidden);
            Assert.Contains("TextLabel \"s/setting.layer.soundmode\" text=\"SID_SOUND_MODE\" pos=0,120", hidden);
        }

        /// <summary>
        /// On a smart monitor without setting items the setting pad shows its one settings
        /// entry and closes after its exit time.
        /// </summary>
        [Fact]
        public void SettingLaunchOnAMonitorWithoutItemsShowsTheSettingsEntryAndCloses()
        {
            string root = Run.NewRoot();
            Directory.CreateDirectory(Path.Combine(root, "vrview", "shared"));
            Directory.CreateSymbolicLink(Path.Combine(root, "vrview", "shared", "res"), Path.Combine(Run.Repo, "213_TizenTvAppCoBAVRViewNUI", "res"));
            FirstScreenTests.CleanHome("com.quavilor.tv.virtual-remote");
            var settings = new[]
            {
                "appid=com.quavilor.tv.virtual-remote",
                "com.quavilor/featureconf/ep.eden_for_b2btv.support=true",
                "com.quavilor/featureconf/ai_tech.support=off",
                "com.quavilor/featureconf/product.smart_monitor_feature_support=true",
                "package.com.quavilor.tv.coba.vrview.path=" + Path.Combine(root, "vrview"),
            };
            var run = Run.Start("095_ComQuavilorTVVirtualRemote", new[] { "default", "launch_mode=init" }, settings,
                "wait 14000\nappcontrol default type=SETTING\nwait 4000\ndump\nwait 12000\nquit\n", root);

            Assert.Contains("TextLabel \"subtitle\" text=\"COM_TV_SID_SETTINGS\"", run.Out);
            Assert.Contains("setting: db/function-osd/virtualremote_states={\"name\":\"SETTING\", \"state\":\"hide\", \"type\":\"setting\"}", run.Out);
        }
    }
}
