using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The FLUX rules (044, 120, 058's callers) and the view-plug-in framework (203) as
    /// the programs that rest on them see them, run through the launcher: keys reach the app's
    /// handlers before a component's own handling; layouts place what they hold inside the screen;
    /// plug-in tiles get the ids their callers compare. The popup's HideEvent, the GL surface's
    /// first frame and the art page's list focus are checked in their programs' tests
    /// (HomeUITests, AmbientTests, HomeEndToEndTests).
    /// </summary>
    [Collection("MultiViewSaves")]
    public class FluxRulesTests
    {
        /// <summary>The dump line of the first view of that type and name.</summary>
        static string Line(string dump, string type, string name)
            => Regex.Match(dump, "^ *" + type + " \"" + Regex.Escape(name) + "\"[^\n]*", RegexOptions.Multiline).Value;

        /// <summary>A dump line's screen position and size.</summary>
        static (int x, int y, int w, int h) Box(string line)
        {
            var m = Regex.Match(line, "size=(-?[0-9.]+)x(-?[0-9.]+) screen=(-?[0-9.]+),(-?[0-9.]+)");
            Assert.True(m.Success, line);
            int N(int g) => (int)double.Parse(m.Groups[g].Value, System.Globalization.CultureInfo.InvariantCulture);
            return (N(3), N(4), N(1), N(2));
        }

        static void Inside((int x, int y, int w, int h) box, string what)
            => Assert.True(box.x >= 0 && box.y >= 0 && box.x + box.w <= 1920 && box.y + box.h <= 1080, what + " at " + box);

        const string Messages = "message QuickSettingMessagePort externalRequest=SendDefaultSettingList responce[]=s/hotel.setting.layer.alarm,s/setting.layer.picturemode,s/setting.layer.soundmode\n"
            + "message QuickSettingMessagePort externalRequest=SendCurrentSettingList responce[]=s/setting.layer.picturemode,s/setting.layer.soundmode\nwait 300\n";

        /// <summary>
        /// 158's Remove/Move menu: Up reaches the menu's handler before its list moves the focus
        /// (Up on Move goes to Remove, the menu stays), so Remove can be chosen; in the move mode
        /// Right reaches the editor's handler first, which moves the chosen tile.
        /// </summary>
        [Fact]
        public void QuickEditorHandlersSeeKeysBeforeTheirLists()
        {
            string root = Run.NewRoot();
            var remove = Run.Start("158", new string[0], QuickEditorTests.Settings(root), Messages + "key Up\nkey Up\nkey Return\nwait 300\ndump\n", root);
            var move = Run.Start("158", new string[0], QuickEditorTests.Settings(root), Messages + "key Up\nkey Return\nkey Right\nwait 300\ndump\n", root);

            Assert.Contains("text=\"TV_SID_HOTEL_HOMEUI_WANT_TO_REMOVE_THIS_ITEM\"", remove.Out);
            int sound = move.Out.IndexOf("text=\"SID_SOUND_MODE\""), picture = move.Out.IndexOf("text=\"SID_PICTURE_MODE\"");
            Assert.True(sound > 0 && picture > sound, move.Out);
        }

        /// <summary>003: Return on a tile is its app handler's (which launches the app); Execute stays the pointer's.</summary>
        [Fact]
        public void CameraTileLaunchesOncePerReturn()
        {
            string root = Run.NewRoot();
            var run = Run.Start("003", new string[0], CameraVisualShortcutTests.CameraHub(root), "wait 3000\nkey Right\nwait 300\nkey Return\nwait 1000\n", root);

            Assert.Single(run.Out.Split('\n'), line => line.StartsWith("launch: com.quavilor.tv.store "));
        }

        const string RevisedTerms = "until command=IsFetchedBixbyTerms\nmessage voice-instant-api command=IsFetchedBixbyTerms data=ok\n"
            + "until command=GetRevisedTerms\nmessage voice-instant-api command=GetRevisedTerms \"data={UserTerms:["
            + "{order:1,title:'Voice service terms',type:'TNC',isOptional:'false',isAgreed:'false',isRevised:'true',viewDetailURL:'http://localhost/t'},"
            + "{order:2,title:'Privacy notice',type:'PN',isOptional:'false',isAgreed:'false',isRevised:'true',viewDetailURL:'http://localhost/p'}]}\"\nwait 1500\n";

        /// <summary>
        /// 073's revised terms: one Return on "agree all" (its handler takes it) ticks every term
        /// once, so OK sends the agreement; one Return on "view details" (its handler leaves it)
        /// opens the details once.
        /// </summary>
        [Fact]
        public void RevisedTermsActOncePerReturn()
        {
            string[] settings = { "appid=com.quavilor.tv.voice-instant-app", "caller=org.tizen.voice-app", "db/multi-assistant/default_assistant_appid=org.tizen.voice-app" };
            var agree = Run.Start("073", new[] { "show_onboarding=REVISED" }, settings, RevisedTerms + "key Return\nkey Down\nkey Return\nwait 500\n");
            var details = Run.Start("073", new[] { "show_onboarding=REVISED" }, settings, RevisedTerms + "key Up\nkey Right\nkey Return\nwait 500\ndump\n");

            Assert.Contains("message: org.tizen.voice-app/voice-app-api command=ProcessBixbyTermsRevisionDone", agree.Out);
            Assert.Matches("\"isAgreed\": true[^}]*\\}[^}]*\"isAgreed\": true", agree.Out);
            Assert.Single(Regex.Matches(details.Out, "^ *PopupBottom ", RegexOptions.Multiline));
        }

        /// <summary>009: a Linear layout without a Rearrange rule puts what does not fit its width on rows below (the guide's columns: an image over its text).</summary>
        [Fact]
        public void LinearLayoutWrapsAsItsSizesImply()
        {
            var run = Run.Start("009", new string[0], new[] { "db/menu/network/devicename/tv_name=Living Room TV" }, "dump\n");

            var image = Box(Regex.Match(run.Out, "ImageView \"\" image=\"[^\"]*pcontv_dex_ris_02.png\"[^\n]*").Value);
            var name = Box(Regex.Match(run.Out, "TextLabel \"\" text=\"COM_TV_SID_MIX_REMOTE_WORKSAPCE_TV_NAME Living Room TV\"[^\n]*").Value);
            Assert.True(name.x == image.x && name.y >= image.y + image.h, run.Out);
            Inside(name, "the TV name");
            Inside(Box(Regex.Match(run.Out, "TextLabel \"\" text=\"TV_SID_PCONTV_TV_CBAUG_ONCE_CONNECTED[^\n]*").Value), "the guide's second text");
        }

        /// <summary>088: a Relative layout whose Rearrange is Vertical puts its children on rows: the title's area above the benefits and buttons.</summary>
        [Fact]
        public void RelativeLayoutWithVerticalRearrangeStacksItsChildren()
        {
            var run = Run.Start("088", new[] { "IsHalfOfMaxDuration=true" }, new[] { "appid=com.quavilor.tv.AccountNudgeService" }, "dump\n");

            var neck = Box(Line(run.Out, "NudgeLayout", "neckLayout"));
            var lower = Box(Line(run.Out, "Layout", "lowerLayout"));
            Assert.True(lower.y >= neck.y + neck.h, run.Out);
            Inside(Box(Line(run.Out, "ButtonText", "SignInButton")), "the sign-in button");
        }

        /// <summary>
        /// 088: the Relative layouts inside its stacking page stack too (a benefit's description
        /// under its header, the benefits one under another), and a child's minimum counts when
        /// its parent measures it (the neck's minimum leaves the 13-unit gap above the title).
        /// </summary>
        [Fact]
        public void RelativeLayoutsInAStackingOneStackWithinTheirLimits()
        {
            var run = Run.Start("088", new[] { "IsHalfOfMaxDuration=true" }, new[] { "appid=com.quavilor.tv.AccountNudgeService" }, "dump\n");

            (int x, int y, int w, int h) Text(string id) => Box(Regex.Match(run.Out, "TextLabel \"\" text=\"" + id + "\"[^\n]*").Value);
            var header = Text("TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS");
            var description = Text("TV_SID_ACCOUNT_CBAUG_DISCOVER_DOWNLOAD_VARIOUS_APPS_IN_APP_STORE");
            var next = Text("TV_SID_ACCOUNT_CBAUG_KEEP_YOUR_SETTINGS_SMART");
            Assert.True(description.y >= header.y + header.h && next.y >= description.y + description.h, run.Out);
            Assert.Equal(104, Box(Line(run.Out, "Layout", "titleGap0Layout")).h);
        }

        /// <summary>
        /// 102's delete popup (a full save list): a list item that fills its parent keeps its own
        /// height; a layout placing by position with Rearrange Horizontal runs its children in a
        /// row, and a row with that rule puts what does not fit below (the card's image, then its
        /// name over its sources); a right popup sized again keeps to the screen's right edge.
        /// </summary>
        [Fact]
        public void DeleteCardsLieInTheirPopup()
        {
            MultiViewTests.SaveLayouts("Sports", "Games", "News");
            var run = Run.Start("102", new[] { "Style=MMO" }, MultiViewTests.SetupSettings(4), "wait 300\ndump\nquit\n");

            var popup = Box(Line(run.Out, "DeleteListSelectPopup", "NewDeletePopup"));
            Assert.Equal(1920, popup.x + popup.w);
            Assert.Equal(144, Box(Line(run.Out, "DeleteItemCard", "Item0-0")).h);
            var image = Box(Line(run.Out, "ImageBox", "mainImage"));
            var name = Box(Line(run.Out, "TextBox", "mainText"));
            var sources = Box(Line(run.Out, "TextBox", "subText"));
            Assert.True(name.x >= image.x + image.w && sources.x == name.x && sources.y >= name.y + name.h, run.Out);
            Inside(sources, "the first card's sources");
        }

        /// <summary>056: a layout that expands to the UI area is as wide as the window under an Absolute root, so the banner sits at its top right.</summary>
        [Fact]
        public void ExpandedLayoutSpansTheWindow()
        {
            var run = Run.Start("056", new[] { "view=banner", "title=Test", "button_num=0" }, new[] { "appid=com.quavilor.tv.notification-app" }, "wait 1500\ndump\n");

            Assert.Equal(1920, Box(Line(run.Out, "Layout", "topRightLayout")).w);
            var banner = Box(Line(run.Out, "NotificationBannerView", "NotificationBannerView"));
            Inside(banner, "the banner");
            Assert.True(banner.x > 960, run.Out);
        }

        /// <summary>074 through the wizard host: a text box as big as its content (WrapContent) is as big as its text, and the source entry sits on the screen.</summary>
        [Fact]
        public void WrapContentTextBoxTakesItsTextsSize()
        {
            string package = Path.Combine(AppContext.BaseDirectory, "wizard", "com.example.hotplugwizard");
            var run = Run.Start("examples/204_WizardHost", new[] { "type=HOTPLUG_SETUP", "uri=" + Path.Combine(Run.Repo, "examples", "204_WizardHost", "wizard-hotplug.json") }, new[]
            {
                "appid=com.example.wizardhost",
                "app.com.example.hotplugwizard.metadata.http://developer.quavilor.com/tizen/metadata/support-wizard-activity=true",
                "package.com.example.hotplugwizard.path=" + package,
                "package.com.example.hotplugwizard.privileges=http://tizen.org/privilege/internal/default/platform",
            }, "wait 1500\nkey Return\nwait 1500\ndump\n");

            var name = Box(Regex.Match(run.Out, "TextLabel \"\" text=\"HDMI 1\"[^\n]*").Value);
            Assert.True(name.w > 0 && name.h > 0, run.Out);
            Inside(name, "the source's name");
            Inside(Box(Line(run.Out, "Layout", "SourceList")), "the source list");
        }

        /// <summary>
        /// 113 through the view-plug-in host: a banner that sizes only its content gets that size
        /// (not 0x0), its shadow layers (NONE: the layout's size) span it, and a guide card sized
        /// by its new data takes the new size at that update.
        /// </summary>
        [Fact]
        public void LifestyleTilesTakeTheirSizesAtOnce()
        {
            string root = Run.NewRoot();
            File.WriteAllText(Path.Combine(root, "tiles.json"), "[{ \"id\": \"ban@1\", \"element\": { \"type\": \"VPLifestyleBannerTypeOne\", \"extension\": { \"bnr_title\": \"Spring\" } } },"
                + "{ \"id\": \"gd@1\", \"element\": { \"type\": \"VPLifestyleGuideDesCard\", \"extension\": { \"is_top_row\": false } } }]");
            File.WriteAllText(Path.Combine(root, "update.json"), "[{ \"id\": \"gd@1\", \"element\": { \"type\": \"VPLifestyleGuideDesCard\", \"extension\": { \"is_top_row\": true } } }]");
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + Path.Combine(root, "tiles.json") },
                ViewPluginTests.Settings(root), "wait 300\nappcontrol default tiles=" + Path.Combine(root, "update.json") + "\nwait 300\ndump\n", root);

            Assert.Contains("create: ban@1 VPLifestyleBannerTypeOne 228x62", run.Out);
            Assert.Equal((0, 0, 1824, 496), Box(Line(run.Out, "Layout", "VPLifestyleBannerTypeOne")));
            Assert.Equal((0, 384, 1824, 112), Box(Line(run.Out, "ImageBox", "bottomShadow")));
            Assert.Equal((1392, 0, 432, 496), Box(Line(run.Out, "ImageBox", "rightShadow")));
            Assert.Contains("create: gd@1 VPLifestyleGuideDesCard 36x36", run.Out);
            Assert.Contains("update: gd@1 27x27", run.Out);
        }

        /// <summary>
        /// 113 on a frame TV through the view-plug-in host: a dynamic thumbnail card in a table
        /// cell (as 036's thumbnail banner layer sizes the tile's layout) is laid out at the cell's
        /// size, and its title sits beside the tag icon: a row child that fills takes what is left
        /// (the row does not wrap).
        /// </summary>
        [Fact]
        public void DynamicThumbnailCardTakesItsCellsSize()
        {
            string root = Run.NewRoot();
            File.WriteAllText(Path.Combine(root, "tiles.json"), "[{ \"id\": \"fl@1\", \"cell\": [68, 104], \"element\": { \"type\": \"VPLifestyleFrameDynamicTumbsFLCard\", \"title\": \"Spring\", "
                + "\"subtitle\": \"3 items\", \"extension\": { \"IconList\": [\"/res/a.png\", \"/res/b.png\"], \"TagIconUrl\": \"/res/tag.svg\" } } }]");
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + Path.Combine(root, "tiles.json") },
                ViewPluginTests.Settings(root).Append("com.quavilor/featureconf/frame_tv=true").ToArray(), "until create: fl@1\ndump\n", root);

            Assert.Contains("create: fl@1 VPLifestyleFrameDynamicTumbsFLCard 68x104", run.Out);
            var card = Box(Line(run.Out, "Layout", "VPLifestyleFrameDynamicTumbsFLCard"));
            var tag = Box(Regex.Match(run.Out, "ImageView \"\" image=\"/res/tag.svg\"[^\n]*").Value);
            var title = Box(Regex.Match(run.Out, "TextLabel \"\" text=\"Spring\"[^\n]*").Value);
            Assert.Equal((0, 0, 544, 832), card);
            Assert.True(title.x >= tag.x + tag.w && title.y < tag.y + tag.h, run.Out);
            Assert.True(title.x + title.w <= card.w && title.y + title.h <= card.h, run.Out);
        }

        /// <summary>210 through the view-plug-in host: the tile's plug-in gets the instance part of its id, so the add-bookmark tile of work mode shows its guide.</summary>
        [Fact]
        public void TilePluginGetsItsInstanceId()
        {
            string root = Run.NewRoot();
            File.WriteAllText(Path.Combine(root, "tiles.json"), "[{ \"id\": \"d/pconscreen.layer.tile@addbookmark\", \"element\": { \"type\": \"CustomRoundDeviceTile\", \"title_main\": \"Add\" } }]");
            var run = Run.Start("examples/ViewPluginHost", new[] { "tiles=" + Path.Combine(root, "tiles.json") },
                ViewPluginTests.Settings(root).Append("com.quavilor/featureconf/workmode.support=true").ToArray(), "wait 300\ndump\n", root);

            Assert.Contains("Layout \"textLayout\"", run.Out);
        }
    }
}
