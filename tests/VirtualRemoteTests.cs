using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 32: the virtual remote (095) shows the pads of its presentation (213): a launch's
    /// request picks the pad (AppEntry, KeyPadCheck), KeyPadMgr shows it, FocusMgr takes its keys,
    /// EntityMgr hands the setting items' focus and selection to the components, and the voice
    /// guide's texts print as "tts:". The remote is preloaded first (launch_mode=init), as the TV does.
    /// </summary>
    public class VirtualRemoteTests
    {
        /// <summary>A hotel TV with the voice guide on, the hotel's component package and the remote's own package (213's res/).</summary>
        static string[] Settings(string root)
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
            Directory.CreateSymbolicLink(Path.Combine(root, "vrview", "shared", "res"), Path.Combine(Run.Repo, "213_TizenTvAppCoBAVRViewNUI", "res"));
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
    }
}
