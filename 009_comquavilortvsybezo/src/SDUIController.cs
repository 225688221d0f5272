/*
 * Builds a guide screen on a FLUX Template over the window's default layer, in a normal or a
 * work-mode form chosen by ResourceSybeZo.workMode. CreateDefaultLayout must run first, since it
 * creates the template, the header and, outside work mode, the close button that later steps use.
 * CreateGuideUI then builds the chosen guide once; in work mode with USB_C_DP_ALT set it also adds
 * a wired page and a tab whose events swap which page is attached. WorkModeUpdateSize and
 * FitTextBoxLine fit work-mode text to the orientation and to line limits, while key and touch
 * handlers move focus or exit the program.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Text;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.sybezo
{
    /// <summary>
    /// Owns every view of the guide screen. The fields stay null until the Create methods build
    /// them, and most later calls test those fields to learn what has been built so far.
    /// </summary>
    class SDUIController
    {
        /// <summary>
        /// Page indices for the work-mode guide. The values double as tab item indices in
        /// OnTabEvent and as the page number passed to TTSController.WorkmodeTTS.
        /// </summary>
        private enum GuidePageEnum
        {
            Wireless = 0,
            Wired = 1,
        }

        /// <summary>
        /// Used to build the header and the tab control, and to exit the application from the close
        /// button and the back key.
        /// </summary>
        private readonly Program program = null;

        /// <summary>
        /// The header lives in the template from CreateDefaultLayout on. CreateDefaultLayout skips
        /// the close button in work mode, so closeButton can be null, and the focus and touch code
        /// checks for that.
        /// </summary>
        private SDHeader header = null;
        private CloseButton closeButton = null;
        /// <summary>
        /// Non-null only after CreateTab, which runs only in work mode with USB_C_DP_ALT set. The
        /// focus code tests it for null to tell whether a tab exists.
        /// </summary>
        private TabControl GuideTab = null;

        /// <summary>
        /// Created by CreateTamplateLayout and reached by every other builder through its named
        /// areas, so nothing may be added to the screen before it exists.
        /// </summary>
        private Template template = null;

        /// <summary>
        /// Top-level containers: NormalGuideLayout holds the normal guide and WorkGuideLayout holds
        /// work mode. The wireless and wired pages are moved in and out of WorkGuideLayout.
        /// </summary>
        private Layout NormalGuideLayout = null;
        private Layout WorkGuideLayout = null;
        private Layout WirelessGuideLayout = null;
        private Layout WiredGuideLayout = null;

        /// <summary>
        /// Holds only the tab row. It is created together with WorkGuideLayout but attached only by
        /// CreateTab, so without tabs it never reaches the screen.
        /// </summary>
        private Layout WorkGuideTabLayout = null;
        private Layout NormalGuideTextLayout = null;
        private Layout NormalGuideImageLayout = null;

        private Layout WirelessGuideTextLayout = null;
        private Layout WirelessGuideMainTextLayout = null;
        private Layout WirelessGuideSubTextLayout = null;
        private Layout WirelessGuideImageLayout = null;

        private Layout WiredGuideTextLayout = null;
        private Layout WiredGuideMainTextLayout = null;
        private Layout WiredGuideSubTextLayout = null;
        private Layout WiredGuideImageLayout = null;
        private Layout WiredGuideImageSubTextLayout = null;

        /// <summary>
        /// Columns of the image rows. Each one stacks a step picture above its caption block.
        /// </summary>
        private Layout NormalImageLayout1 = null;
        private Layout NormalImageLayout2 = null;

        private Layout WirelessImageLayout1 = null;
        private Layout WirelessImageLayout2 = null;

        private Layout WiredImageLayout1 = null;

        /// <summary>
        /// Caption boxes with markup enabled that show the text from
        /// ResourceSybeZo.GetGuideTextDeviceName. UpdateSID rewrites them when that text changes.
        /// </summary>
        private TextBox NormalImageGuideDeviceNameText = null;
        private TextBox WirelessImageGuideDeviceNameText = null;

        private TextBox NormalGuideMainText = null;
        private TextBox NormalGuideSubText = null;

        private TextBox WirelessGuideMainText = null;
        private TextBox WirelessGuideSubText = null;

        private TextBox WiredGuideMainText = null;
        private TextBox WiredGuideSubText = null;

        private TextBox WiredGuideImageSubText = null;

        /// <summary>
        /// Step pictures are created with Focusable false, so key focus passes over them.
        /// </summary>
        private ImageBox NormalGuideImage1 = null;
        private ImageBox NormalGuideImage2 = null;

        private ImageBox WirelessGuideImage1 = null;
        private ImageBox WirelessGuideImage2 = null;

        private ImageBox WiredGuideImage1 = null;

        private Layout NormalImageGuideTextLayout1 = null;
        private Layout NormalImageGuideTextLayout2 = null;

        private Layout WirelessImageGuideTextLayout1 = null;
        private Layout WirelessImageGuideTextLayout2 = null;

        private TextBox NormalImageGuideText1 = null;
        private TextBox NormalImageGuideText2 = null;

        private TextBox WirelessImageGuideText1 = null;
        private TextBox WirelessImageGuideText2 = null;

        /// <summary>
        /// Landscape and portrait unit sizes for each resizable work-mode text box and its wrapping
        /// layout, and WorkModeUpdateSize picks one of each pair from PortraitMode. For example,
        /// WirelessGuideMainText becomes 240 by 9 in landscape and 119 by 36 in portrait, so
        /// portrait text is narrower but gets more rows.
        /// </summary>
        private readonly UnitSize WirelessGuideMainTextSize = new UnitSize(240, 9);
        private readonly UnitSize WirelessGuideMainTextSize_Port = new UnitSize(119, 36);

        private readonly UnitSize WiredGuideMainTextSize = new UnitSize(240, 9);
        private readonly UnitSize WiredGuideMainTextSize_Port = new UnitSize(119, 36);

        private readonly UnitSize WirelessGuideSubTextSize = new UnitSize(240, 18);
        private readonly UnitSize WirelessGuideSubTextSize_Port = new UnitSize(119, 42);

        private readonly UnitSize WiredGuideSubTextSize = new UnitSize(240, 12);
        private readonly UnitSize WiredGuideSubTextSize_Port = new UnitSize(119, 54);

        private readonly UnitSize WiredGuideImageSubTextSize = new UnitSize(240, 15);
        private readonly UnitSize WiredGuideImageSubTextSize_Port = new UnitSize(119, 54);

        /// <summary>
        /// Last valid tab index the user chose. BtnOnKeyEvent returns focus to this tab when Up is
        /// pressed on the close button.
        /// </summary>
        public int lastTabIdx = 0;

        /// <summary>
        /// Raw index from the most recent tab event, stored before its range check. CreateGuideUI
        /// replays it to TTSController.WorkmodeTTS when it is called again.
        /// </summary>
        private int SelectedTabIdx = 0;

        /// <summary>
        /// Set by CheckPortraitMode and read by WorkModeUpdateSize and FitTextBoxLine. A direct
        /// FitTextBoxLine call uses whatever orientation was last checked.
        /// </summary>
        private bool PortraitMode = false;

        /// <summary>
        /// Only stores the program. No views exist until CreateDefaultLayout and CreateGuideUI are
        /// called.
        /// </summary>
        public SDUIController(Program program)
        {
            this.program = program;
        }

        /// <summary>
        /// Creates the StackUp1 template on the default layer and sets its root gap and body
        /// alignment. It must come before CreateHeader and every guide builder, because they add
        /// items to its areas.
        /// </summary>
        private void CreateTamplateLayout()
        {
            template = new Template(Tizen.NUI.Window.Instance.GetDefaultLayer(), "StackUp1");

            // A zero gap makes the root's areas sit directly against one another.
            template.GetAreaLayout("RootLayout").LayoutParam.ItemGap = 0;

            // The BODY area spans the UI width and aligns its children top-center, so each guide
            // layout added to it is centered horizontally.
            template.GetAreaLayout("BODY").LayoutParam.ExpandWidthToUIArea = true;
            template.GetAreaLayout("BODY").LayoutParam.Align = Aligns.TopCenter;
        }

        /// <summary>
        /// Builds the header and lets it insert itself into the template.
        /// </summary>
        private void CreateHeader()
        {
            header = new SDHeader(program);
            // The template is passed by ref, so this call can replace the field, and every later
            // use of template goes through the value it leaves.
            header.CreateHeader(ref template);
        }

        /// <summary>
        /// Builds the non-work guide: a centered text block with a title and a description, then a
        /// row of two image steps, each a picture over a caption. Everything hangs under the BODY
        /// area of the template, so CreateTamplateLayout must have run.
        /// </summary>
        private void CreateNormalGuideLayout()
        {
            //NormalGuideLayout
            NormalGuideLayout = new Layout(LayoutTypes.LayoutLinear);
            // Natural size lets the layout take the size of its contents rather than the whole
            // body area.
            NormalGuideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            NormalGuideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            NormalGuideLayout.LayoutParam.Align = Aligns.TopCenter;
            NormalGuideLayout.LayoutParam.ItemGap = 1;

            // The layout is attached to the template first, and its children are added to it
            // afterwards.
            template.AddItem("BODY", NormalGuideLayout);

            //NormalGuideTextLayout
            NormalGuideTextLayout = new Layout(LayoutTypes.LayoutLinear);
            NormalGuideTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            NormalGuideTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            NormalGuideTextLayout.LayoutParam.Padding.Left = 10;
            NormalGuideTextLayout.LayoutParam.Padding.Right = 10;
            NormalGuideTextLayout.LayoutParam.Align = Aligns.TopCenter;
            NormalGuideTextLayout.LayoutParam.ItemGap = 1;

            NormalGuideLayout.Add(NormalGuideTextLayout);

            //NormalGuideMainText
            NormalGuideMainText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            // The title may range from 119 by 16 to 240 by 27 units. With MultiLine set, long
            // translations wrap and, past the maximum, end in an ellipsis.
            NormalGuideMainText.MinimumUnitSize = new UnitSize(119, 16);
            NormalGuideMainText.MaximumUnitSize = new UnitSize(240, 27);
            NormalGuideMainText.UnitSize = new UnitSize(219, 16);
            NormalGuideMainText.PointSize = Constant.T44;
            // GetSID returns a format string whose placeholder receives the application name
            // resource.
            NormalGuideMainText.Text = string.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.LAUNCH_DEX_MOBILE), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX);
            NormalGuideMainText.TextWeight = "QuavilorOneUI_600";
            NormalGuideMainText.OverflowOption = (int)TextOverflow.Ellipsis;
            NormalGuideMainText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            // Bottom alignment keeps the title against the description below it when the title box
            // is taller than its text.
            NormalGuideMainText.VerticalAlign = Tizen.NUI.VerticalAlignment.Bottom;

            NormalGuideMainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            NormalGuideTextLayout.Add(NormalGuideMainText);

            //NormalGuideSubText
            NormalGuideSubText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            NormalGuideSubText.MinimumUnitSize = new UnitSize(119, 18);
            NormalGuideSubText.MaximumUnitSize = new UnitSize(240, 27);
            NormalGuideSubText.UnitSize = new UnitSize(219, 18);
            NormalGuideSubText.PointSize = Constant.T28;
            // The description joins two formatted sentences with a space into one paragraph. The
            // work-mode wireless copy joins the same two sentences with a line break instead.
            NormalGuideSubText.Text = (string.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.ONCE_CONNECTED), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX)) + " "
                + (string.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL_ABBR_IMG, Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX, ResourceSybeZo.DEX_URL));
            NormalGuideSubText.TextWeight = "QuavilorOneUI_400";
            NormalGuideSubText.OverflowOption = (int)TextOverflow.Ellipsis;
            NormalGuideSubText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            NormalGuideSubText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;

            NormalGuideSubText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            NormalGuideTextLayout.Add(NormalGuideSubText);
            // Updating after both texts are added lets the text block take its final size before
            // the image row is placed under it.
            NormalGuideTextLayout.UpdateLayout();

            //NormalGuideImageLayout
            NormalGuideImageLayout = new Layout(LayoutTypes.LayoutHorizontal);
            // Horizontal row that places the two image columns side by side, 3 units apart. Its
            // 219-unit width matches the title box, and its 62-unit height matches each column.
            NormalGuideImageLayout.UnitSize = new UnitSize(219, 62);
            NormalGuideImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            NormalGuideImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            NormalGuideImageLayout.LayoutParam.Align = Aligns.TopCenter;
            NormalGuideImageLayout.LayoutParam.ItemGap = 3;

            NormalGuideLayout.Add(NormalGuideImageLayout);

            //NormalImageLayout1
            NormalImageLayout1 = new Layout(LayoutTypes.LayoutLinear);
            // Each column is 68 units wide, the same as its picture and caption, and fits its size
            // to them with a 2-unit gap.
            NormalImageLayout1.UnitSize = new UnitSize(68, 62);
            NormalImageLayout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageLayout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageLayout1.LayoutParam.Align = Aligns.TopCenter;
            NormalImageLayout1.LayoutParam.ItemGap = 2;

            NormalGuideImageLayout.Add(NormalImageLayout1);

            //NormalGuideImage1
            NormalGuideImage1 = new ImageBox()
            {
                UnitSize = new UnitSize(68, 36),
                UnitPosition = new UnitPosition(0, 0),
                ResourceUrl = ResourceSybeZo.GetImageResource("pcontv_dex_ris_01.png"),
                Focusable = false
            };

            NormalGuideImage1.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic210";

            NormalImageLayout1.Add(NormalGuideImage1);

            //NormalImageGuideTextLayout1
            NormalImageGuideTextLayout1 = new Layout(LayoutTypes.LayoutLinear);
            // Caption area of the first step. The text inside wraps rather than ending in an
            // ellipsis, and the 21-unit height leaves room for more than one line.
            NormalImageGuideTextLayout1.UnitSize = new UnitSize(68, 21);
            NormalImageGuideTextLayout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageGuideTextLayout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageGuideTextLayout1.LayoutParam.Align = Aligns.TopCenter;

            NormalImageLayout1.Add(NormalImageGuideTextLayout1);

            //NormalImageGuideText1
            NormalImageGuideText1 = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(68, 21),
                PointSize = Constant.T20,
                Text = string.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_DRAG_DOWN_STATUS_NOTI_P_TAP,
                        Text.Resources.IDS_ST_BUTTON2_NOTIFICATION_PANEL,
                        Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX),
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = (int)TextOverflow.Wrap,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };

            NormalImageGuideText1.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            NormalImageGuideTextLayout1.Add(NormalImageGuideText1);
            NormalImageGuideTextLayout1.UpdateLayout();

            //NormalImageLayout2
            NormalImageLayout2 = new Layout(LayoutTypes.LayoutLinear);
            // Second step column, built like the first but with a two-part caption: an instruction
            // and the device name below it.
            NormalImageLayout2.UnitSize = new UnitSize(68, 62);
            NormalImageLayout2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageLayout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageLayout2.LayoutParam.Align = Aligns.TopCenter;
            NormalImageLayout2.LayoutParam.ItemGap = 2;

            NormalGuideImageLayout.Add(NormalImageLayout2);

            //NormalGuideImage2
            NormalGuideImage2 = new ImageBox()
            {
                UnitSize = new UnitSize(68, 36),
                UnitPosition = new UnitPosition(0, 0),
                ResourceUrl = ResourceSybeZo.GetImageResource("pcontv_dex_ris_02.png"),
                Focusable = false
            };

            NormalGuideImage2.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic210";

            NormalImageLayout2.Add(NormalGuideImage2);

            //NormalImageGuideTextLayout2
            NormalImageGuideTextLayout2 = new Layout(LayoutTypes.LayoutLinear);
            NormalImageGuideTextLayout2.UnitSize = new UnitSize(68, 21);
            NormalImageGuideTextLayout2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageGuideTextLayout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            NormalImageGuideTextLayout2.LayoutParam.Align = Aligns.TopCenter;

            NormalImageLayout2.Add(NormalImageGuideTextLayout2);

            //NormalImageGuideText2
            NormalImageGuideText2 = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(68, 4),
                PointSize = Constant.T20,
                Text = ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.TAP_DEVICE),
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = (int)TextOverflow.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };

            NormalImageGuideText2.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            NormalImageGuideTextLayout2.Add(NormalImageGuideText2);
            NormalImageGuideText2.UpdateLayout();

            //NormalImageGuideDeviceNameText
            NormalImageGuideDeviceNameText = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(68, 4),
                PointSize = Constant.T20,
                EnableMarkup = true,
                Text = ResourceSybeZo.GetGuideTextDeviceName(),
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = (int)TextOverflow.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };

            // The point color chip sets the device-name line apart from the CC_Basic180
            // instruction above it.
            NormalImageGuideDeviceNameText.ThemeColor["TextColor"].ColorChip = "CC_Point1100";

            // Both caption boxes share this layout, so the device name sits directly under the tap
            // instruction.
            NormalImageGuideTextLayout2.Add(NormalImageGuideDeviceNameText);
            NormalImageGuideTextLayout2.UpdateLayout();
        }

        /// <summary>
        /// Creates the work-mode container in BODY and configures the tab row layout. The pages are
        /// added later by CreateWiredGuideLayout and CreateWirelessGuideLayout, and the tab row by
        /// CreateTab.
        /// </summary>
        private void CreateWorkGuideLayout()
        {
            WorkGuideLayout = new Layout(LayoutTypes.LayoutLinear);
            WorkGuideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            WorkGuideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            WorkGuideLayout.LayoutParam.Align = Aligns.TopCenter;
            WorkGuideLayout.LayoutParam.ItemGap = 1;

            template.AddItem("BODY", WorkGuideLayout);

            //Tap
            WorkGuideTabLayout = new Layout(LayoutTypes.LayoutLinear);
            // The tab row is only configured here. It stays detached until CreateTab adds the tab
            // and attaches the row to WorkGuideLayout.
            WorkGuideTabLayout.UnitSize = new UnitSize(240, 10);
            WorkGuideTabLayout.LayoutParam.Align = Aligns.TopCenter;
            WorkGuideTabLayout.LayoutParam.ItemGap = 4;
        }

        /// <summary>
        /// Creates the tab and hooks its events. It must run after CreateWorkGuideLayout and before
        /// the page builders, so the tab row is the first child of WorkGuideLayout and comes before
        /// the pages.
        /// </summary>
        private void CreateTab()
        {
            GuideTab = new TabControl(program);
            WorkGuideTabLayout.Add(GuideTab.Tab);
            WorkGuideTabLayout.UpdateLayout();
            WorkGuideLayout.Add(WorkGuideTabLayout);
            // TabEvent swaps the attached page, and KeyEvent moves focus down to the close button.
            GuideTab.Tab.TabEvent += OnTabEvent;
            GuideTab.Tab.KeyEvent += OnTabKeyEvent;
        }

        /// <summary>
        /// Builds the wireless page inside WorkGuideLayout: title and description layouts sized
        /// from the shared size fields, then two image steps that mirror the normal guide.
        /// CreateWorkGuideLayout must have run.
        /// </summary>
        private void CreateWirelessGuideLayout()
        {
            //WirelessGuideLayout
            WirelessGuideLayout = new Layout(LayoutTypes.LayoutLinear);
            // FillToParent lets the page take all the space WorkGuideLayout gives it.
            WirelessGuideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            WirelessGuideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            WirelessGuideLayout.LayoutParam.Align = Aligns.TopCenter;
            WirelessGuideLayout.LayoutParam.Padding.Top = 5;

            WorkGuideLayout.Add(WirelessGuideLayout);
            WorkGuideLayout.UpdateLayout();

            //WirelessGuideTextLayout
            WirelessGuideTextLayout = new Layout(LayoutTypes.LayoutLinear);
            WirelessGuideTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            WirelessGuideTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            WirelessGuideTextLayout.LayoutParam.Padding.Left = 10;
            WirelessGuideTextLayout.LayoutParam.Padding.Right = 10;
            WirelessGuideTextLayout.LayoutParam.Align = Aligns.TopCenter;
            WirelessGuideTextLayout.LayoutParam.ItemGap = 1;

            WirelessGuideLayout.Add(WirelessGuideTextLayout);
            WirelessGuideLayout.UpdateLayout();

            //WirelessGuideMainText
            WirelessGuideMainTextLayout = new Layout(LayoutTypes.LayoutLinear);
            // The wrapping layout and its text box share the same size field, so
            // WorkModeUpdateSize can switch both together by orientation.
            WirelessGuideMainTextLayout.UnitSize = WirelessGuideMainTextSize;

            WirelessGuideTextLayout.Add(WirelessGuideMainTextLayout);
            WirelessGuideTextLayout.UpdateLayout();

            WirelessGuideMainText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            WirelessGuideMainText.UnitSize = WirelessGuideMainTextSize;
            WirelessGuideMainText.PointSize = Constant.T44;
            WirelessGuideMainText.Text = string.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.LAUNCH_DEX_MOBILE), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX);
            WirelessGuideMainText.TextWeight = "QuavilorOneUI_600";
            WirelessGuideMainText.OverflowOption = (int)TextOverflow.Ellipsis;
            WirelessGuideMainText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            WirelessGuideMainText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;

            WirelessGuideMainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            WirelessGuideMainTextLayout.Add(WirelessGuideMainText);
            WirelessGuideMainTextLayout.UpdateLayout();

            //WirelessGuideSubText
            WirelessGuideSubTextLayout = new Layout(LayoutTypes.LayoutLinear);
            WirelessGuideSubTextLayout.UnitSize = WirelessGuideSubTextSize;

            WirelessGuideTextLayout.Add(WirelessGuideSubTextLayout);
            WirelessGuideTextLayout.UpdateLayout();

            WirelessGuideSubText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            WirelessGuideSubText.UnitSize = WirelessGuideSubTextSize;
            WirelessGuideSubText.PointSize = Constant.T28;
            // The two sentences are joined by a line break, and FitTextBoxLine later holds the
            // result to two lines.
            WirelessGuideSubText.Text = string.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.ONCE_CONNECTED), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX)
                + "\n"
                + (string.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_TO_LEARN_MORE_SUPPORTED_VISIT_URL_ABBR_IMG, Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX, ResourceSybeZo.DEX_URL));
            WirelessGuideSubText.TextWeight = "QuavilorOneUI_400";
            WirelessGuideSubText.OverflowOption = (int)TextOverflow.Ellipsis;
            WirelessGuideSubText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            WirelessGuideSubText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;

            WirelessGuideSubText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            WirelessGuideSubTextLayout.Add(WirelessGuideSubText);
            WirelessGuideSubTextLayout.UpdateLayout();

            //WirelessGuideImageLayout
            WirelessGuideImageLayout = new Layout(LayoutTypes.LayoutHorizontal);
            // Row of the two image steps, 4 units apart and pushed 10 units below the text block
            // by its top padding.
            WirelessGuideImageLayout.UnitSize = new UnitSize(140, 46);
            WirelessGuideImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            WirelessGuideImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            WirelessGuideImageLayout.LayoutParam.Align = Aligns.TopCenter;
            WirelessGuideImageLayout.LayoutParam.ItemGap = 4;
            WirelessGuideImageLayout.LayoutParam.Padding.Top = 10;

            WirelessGuideLayout.Add(WirelessGuideImageLayout);

            //WirelessImageLayout1
            WirelessImageLayout1 = new Layout(LayoutTypes.LayoutLinear);
            WirelessImageLayout1.UnitSize = new UnitSize(68, 48);
            WirelessImageLayout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageLayout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageLayout1.LayoutParam.Align = Aligns.TopCenter;
            WirelessImageLayout1.LayoutParam.ItemGap = 2;

            WirelessGuideImageLayout.Add(WirelessImageLayout1);

            //WirelessGuideImage1
            WirelessGuideImage1 = new ImageBox()
            {
                UnitSize = new UnitSize(68, 36),
                UnitPosition = new UnitPosition(0, 0),
                ResourceUrl = ResourceSybeZo.GetImageResource("pcontv_dex_ris_01.png"),
                Focusable = false
            };

            WirelessGuideImage1.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic210";

            WirelessImageLayout1.Add(WirelessGuideImage1);

            //WirelessImageGuideTextLayout1
            WirelessImageGuideTextLayout1 = new Layout(LayoutTypes.LayoutLinear);
            WirelessImageGuideTextLayout1.UnitSize = new UnitSize(68, 8);
            WirelessImageGuideTextLayout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageGuideTextLayout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageGuideTextLayout1.LayoutParam.Align = Aligns.TopCenter;

            WirelessImageLayout1.Add(WirelessImageGuideTextLayout1);

            //WirelessImageGuideText1
            WirelessImageGuideText1 = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(68, 12),
                PointSize = Constant.T20,
                Text = string.Format(Text.Resources.COM_SID_RA_MIX_CAJUN_DRAG_DOWN_STATUS_NOTI_P_TAP,
                        Text.Resources.IDS_ST_BUTTON2_NOTIFICATION_PANEL,
                        Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX),
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = (int)TextOverflow.Wrap,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };

            WirelessImageGuideText1.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            WirelessImageGuideTextLayout1.Add(WirelessImageGuideText1);
            WirelessImageGuideTextLayout1.UpdateLayout();

            //WirelessImageLayout2
            WirelessImageLayout2 = new Layout(LayoutTypes.LayoutLinear);
            WirelessImageLayout2.UnitSize = new UnitSize(68, 48);
            WirelessImageLayout2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageLayout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageLayout2.LayoutParam.Align = Aligns.TopCenter;
            WirelessImageLayout2.LayoutParam.ItemGap = 2;

            WirelessGuideImageLayout.Add(WirelessImageLayout2);

            //WirelessGuideImage2
            WirelessGuideImage2 = new ImageBox()
            {
                UnitSize = new UnitSize(68, 36),
                UnitPosition = new UnitPosition(0, 0),
                ResourceUrl = ResourceSybeZo.GetImageResource("pcontv_dex_ris_02.png"),
                Focusable = false
            };

            WirelessGuideImage2.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Basic210";

            WirelessImageLayout2.Add(WirelessGuideImage2);

            //WirelessImageGuideTextLayout2
            WirelessImageGuideTextLayout2 = new Layout(LayoutTypes.LayoutLinear);
            WirelessImageGuideTextLayout2.UnitSize = new UnitSize(68, 8);
            WirelessImageGuideTextLayout2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageGuideTextLayout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WirelessImageGuideTextLayout2.LayoutParam.Align = Aligns.TopCenter;
            WirelessImageGuideTextLayout2.LayoutParam.ItemGap = 0;

            WirelessImageLayout2.Add(WirelessImageGuideTextLayout2);

            //WirelessImageGuideText2
            WirelessImageGuideText2 = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(68, 4),
                PointSize = Constant.T20,
                Text = ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.TAP_DEVICE),
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = (int)TextOverflow.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };

            WirelessImageGuideText2.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            WirelessImageGuideTextLayout2.Add(WirelessImageGuideText2);
            WirelessImageGuideText2.UpdateLayout();

            //WirelessImageGuideDeviceNameText
            WirelessImageGuideDeviceNameText = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(68, 4),
                PointSize = Constant.T20,
                EnableMarkup = true,
                Text = ResourceSybeZo.GetGuideTextDeviceName(),
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = (int)TextOverflow.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };

            WirelessImageGuideDeviceNameText.ThemeColor["TextColor"].ColorChip = "CC_Point1100";

            WirelessImageGuideTextLayout2.Add(WirelessImageGuideDeviceNameText);
            WirelessImageGuideTextLayout2.UpdateLayout();

            // Without USB_C_DP_ALT this is the only page, so its speech starts once it is built.
            // When there are tabs, no speech is started here.
            if (ResourceSybeZo.USB_C_DP_ALT == false)
            {
                Logger.Debug("WorkmodeTTS GuidePageEnum.Wireless");
                TTSController.WorkmodeTTS((int)GuidePageEnum.Wireless);
            }
        }

        /// <summary>
        /// Builds the wired page: title and description sized from the shared size fields, then a
        /// row holding a single picture and a caption. CreateGuideUI builds it before the wireless
        /// page, and the page joins WorkGuideLayout at once, so it stays a child until a tab event
        /// unparents it.
        /// </summary>
        private void CreateWiredGuideLayout()
        {
            //WiredGuideLayout
            WiredGuideLayout = new Layout(LayoutTypes.LayoutLinear);
            WiredGuideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            WiredGuideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            WiredGuideLayout.LayoutParam.Align = Aligns.TopCenter;
            WiredGuideLayout.LayoutParam.ItemGap = 3;
            WiredGuideLayout.LayoutParam.Padding.Top = 5;

            WorkGuideLayout.Add(WiredGuideLayout);
            WorkGuideLayout.UpdateLayout();

            //WiredGuideTextLayout
            WiredGuideTextLayout = new Layout(LayoutTypes.LayoutLinear);
            WiredGuideTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            WiredGuideTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            WiredGuideTextLayout.LayoutParam.Padding.Left = 10;
            WiredGuideTextLayout.LayoutParam.Padding.Right = 10;
            WiredGuideTextLayout.LayoutParam.Align = Aligns.TopCenter;
            WiredGuideTextLayout.LayoutParam.ItemGap = 1;

            WiredGuideLayout.Add(WiredGuideTextLayout);
            WiredGuideLayout.UpdateLayout();

            //WiredGuideMainText
            WiredGuideMainTextLayout = new Layout(LayoutTypes.LayoutLinear);
            WiredGuideMainTextLayout.UnitSize = WiredGuideMainTextSize;

            WiredGuideTextLayout.Add(WiredGuideMainTextLayout);
            WiredGuideTextLayout.UpdateLayout();

            WiredGuideMainText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            WiredGuideMainText.UnitSize = WiredGuideMainTextSize;
            WiredGuideMainText.PointSize = Constant.T44;
            // The title fills its format placeholder with a second resource string naming the
            // cable type.
            WiredGuideMainText.Text = string.Format(Text.Resources.COM_SID_WORKSPACE_MIX_CCDEC_CONNECT_MOBILE_DEVICE_CABLE, Text.Resources.COM_SID_SMNT_CASEP_USB_C);
            WiredGuideMainText.TextWeight = "QuavilorOneUI_600";
            WiredGuideMainText.OverflowOption = (int)TextOverflow.Ellipsis;
            WiredGuideMainText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            WiredGuideMainText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;

            WiredGuideMainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            WiredGuideMainTextLayout.Add(WiredGuideMainText);
            WiredGuideMainTextLayout.UpdateLayout();

            //WiredGuideSubText
            WiredGuideSubTextLayout = new Layout(LayoutTypes.LayoutLinear);
            WiredGuideSubTextLayout.UnitSize = WiredGuideSubTextSize;

            WiredGuideTextLayout.Add(WiredGuideSubTextLayout);
            WiredGuideTextLayout.UpdateLayout();

            WiredGuideSubText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            WiredGuideSubText.UnitSize = WiredGuideSubTextSize;
            WiredGuideSubText.PointSize = Constant.T28;
            // The description has two parts joined by a line break: a formatted sentence, then a
            // fixed one.
            WiredGuideSubText.Text = (string.Format(ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.CONNECT_YOUR), Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX, Text.Resources.COM_SID_SMNT_CASEP_USB_C))
                + "\n"
                + ResourceSybeZo.GetSID(ResourceSybeZo.SIDType.YOU_CAN_CONTROL);
            WiredGuideSubText.TextWeight = "QuavilorOneUI_400";
            // This box clips instead of using an ellipsis. WorkModeUpdateSize also calls
            // FitTextBoxLine for it with enlargecheck false, so its shrinking is not skipped in
            // the enlarged state.
            WiredGuideSubText.OverflowOption = (int)TextOverflow.Clip;
            WiredGuideSubText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            WiredGuideSubText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;

            WiredGuideSubText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            WiredGuideSubTextLayout.Add(WiredGuideSubText);
            WiredGuideSubTextLayout.UpdateLayout();
            WiredGuideTextLayout.UpdateLayout();

            //WiredGuideImageLayout
            WiredGuideImageLayout = new Layout(LayoutTypes.LayoutHorizontal);
            // Fixed at 123 by 51, the same size as the wired picture, and holds the picture column
            // and the caption layout.
            WiredGuideImageLayout.UnitSize = new UnitSize(123, 51);
            WiredGuideImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            WiredGuideImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            WiredGuideImageLayout.LayoutParam.Align = Aligns.TopCenter;

            WiredGuideLayout.Add(WiredGuideImageLayout);
            WiredGuideLayout.UpdateLayout();

            //WiredImageLayout1
            WiredImageLayout1 = new Layout(LayoutTypes.LayoutLinear);
            WiredImageLayout1.UnitSize = new UnitSize(123, 51);
            WiredImageLayout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WiredImageLayout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WiredImageLayout1.LayoutParam.Align = Aligns.TopCenter;

            WiredGuideImageLayout.Add(WiredImageLayout1);
            WiredGuideImageLayout.UpdateLayout();

            //WiredGuideImage1
            WiredGuideImage1 = new ImageBox()
            {
                UnitSize = new UnitSize(123, 51),
                UnitPosition = new UnitPosition(0, 0),
                ResourceUrl = ResourceSybeZo.GetImageResource("img_dex_guide_wired.webp"),
                Focusable = false
            };

            WiredImageLayout1.Add(WiredGuideImage1);
            WiredImageLayout1.UpdateLayout();

            //WiredGuideImageSubText
            WiredGuideImageSubTextLayout = new Layout(LayoutTypes.LayoutLinear);
            // The caption layout uses the same size pair as its text box, so WorkModeUpdateSize
            // resizes both together.
            WiredGuideImageSubTextLayout.UnitSize = WiredGuideImageSubTextSize;
            WiredGuideImageSubTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WiredGuideImageSubTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            WiredGuideImageSubTextLayout.LayoutParam.Align = Aligns.TopCenter;
            WiredGuideImageSubTextLayout.LayoutParam.Padding.Top = 2;

            WiredGuideImageLayout.Add(WiredGuideImageSubTextLayout);
            WiredGuideImageLayout.UpdateLayout();

            //WiredGuideImageSubText
            WiredGuideImageSubText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true };
            WiredGuideImageSubText.UnitSize = WiredGuideImageSubTextSize;
            WiredGuideImageSubText.PointSize = Constant.T24;
            // Joins two fixed resource strings, the second starting on a new line after an
            // asterisk.
            WiredGuideImageSubText.Text =
                (string.Format(Text.Resources.TV_SID_WS_CDMAR_CONNECT_SLIM_FIT_CAMERA_OPERATES_AUTO_DEX_MODE)) + "\n*" +
                (string.Format(Text.Resources.TV_SID_WS_CDMAR_SOME_VIDEO_CALL_APP_NOT_SUPPORTED));
            WiredGuideImageSubText.TextWeight = "QuavilorOneUI_600";
            WiredGuideImageSubText.OverflowOption = (int)TextOverflow.Wrap;
            WiredGuideImageSubText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            WiredGuideImageSubText.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;

            WiredGuideImageSubText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            WiredGuideImageSubTextLayout.Add(WiredGuideImageSubText);
            WiredGuideImageSubTextLayout.UpdateLayout();
        }

        /// <summary>
        /// Matches the controls to the touch setting. Without touch, header touch buttons are
        /// disabled and the close button is shown, taking focus when the normal guide is up. With
        /// touch, the close button hides and header touch buttons are enabled. CreateGuideUI calls
        /// this after building, so it also runs on the first build.
        /// </summary>
        public void TouchStateChangedEvent()
        {
            Logger.Debug("TouchStateChangedEvent start");

            if (SystemConfigUtil.Instance.IsTouchEnabled() == false)
            {
                header.TouchButtonDisable();
                //CloseButton
                if (closeButton != null)
                {
                    closeButton?.Show();
                    // Focus moves here only outside work mode and with no tab, so a tab that
                    // already holds focus keeps it.
                    if (GuideTab == null /* not work mode */ && ResourceSybeZo.workMode == false)
                    {
                        FocusManager.Instance.SetCurrentFocusView(closeButton);
                    }
                }
            }
            else
            {
                // closeButton can be null in work mode, hence the null-conditional call.
                closeButton?.Hide();
                header.TouchButtonEnable();
            }

            Logger.Debug("TouchStateChangedEvent end");
        }

        /// <summary>
        /// Builds the guide for the current mode and returns true. If that mode's guide already
        /// exists, it returns false without building and replays the matching speech instead. It
        /// needs CreateDefaultLayout first for the template and header, and after building it sets
        /// the initial focus and applies the touch state.
        /// </summary>
        public bool CreateGuideUI()
        {
            Logger.Debug("CreateGuideUI start");

            if (ResourceSybeZo.workMode)
            {
                // A repeat call in work mode replays speech for the selected tab, or for the
                // wireless page when there are no tabs, and leaves the views untouched.
                if (WorkGuideLayout != null)
                {
                    Logger.Error("WorkGuideLayout is not null, return false");
                    if (ResourceSybeZo.USB_C_DP_ALT)
                    {
                        TTSController.WorkmodeTTS(SelectedTabIdx);
                    }
                    else
                    {
                        TTSController.WorkmodeTTS((int)GuidePageEnum.Wireless);
                    }
                    return false;
                }

                // Order matters: the container comes first, so the tab row, the wired page and the
                // wireless page are added to WorkGuideLayout in that order.
                CreateWorkGuideLayout();

                if (ResourceSybeZo.USB_C_DP_ALT)
                {
                    // Tab
                    CreateTab();

                    CreateWiredGuideLayout();
                }
                else
                {
                    // Only Wireless
                    AddWorkLayoutBackKeyEvent();
                }

                // Built in both work-mode cases. In the wireless-only case, building it also
                // starts the wireless speech.
                CreateWirelessGuideLayout();
                // Applies the orientation sizes and line fitting once every work-mode text box
                // exists.
                WorkModeUpdateSize();
            }
            else
            {
                // A repeat call in normal mode only speaks the close button label.
                if (NormalGuideLayout != null)
                {
                    Logger.Error("NormalGuideLayout is not null, return false");
                    TTSController.PlayTTS(Text.Resources.COM_SID_CLOSE + " " + Text.Resources.COM_TV_SID_BUTTON);
                    return false;
                }

                CreateNormalGuideLayout();
                // The outer layout and the image row are updated once all their children are in
                // place.
                NormalGuideLayout.UpdateLayout();
                NormalGuideImageLayout.UpdateLayout();
            }

            // Refreshes the template so the newly added body content is laid out.
            template.Update();

            // Sets the initial focus. Without touch, it goes to the first tab if one exists in
            // work mode, otherwise to the close button. With touch, it goes to the header's
            // button.
            if (SystemConfigUtil.Instance.IsTouchEnabled() == false)
            {
                if (GuideTab != null && ResourceSybeZo.workMode)
                {
                    // Index 0 is the wireless page, following GuidePageEnum.
                    GuideTab?.Tab?.SetFocusTo(0);
                }
                else if (closeButton != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(closeButton);
                }
            }
            else
            {
                header?.SetFocusHeaderButton();
            }

            // Runs after focus is set. Without touch in normal mode, this call focuses the close
            // button once more.
            TouchStateChangedEvent();

            Logger.Debug("CreateGuideUI end");

            return true;
        }

        /// <summary>
        /// Creates the template and header, adds the close button only outside work mode, then
        /// refreshes the template. It must be called before CreateGuideUI.
        /// </summary>
        public void CreateDefaultLayout()
        {
            CreateTamplateLayout();
            CreateHeader();

            //CloseButton
            if (ResourceSybeZo.workMode == false)
            {
                CreateCloseButton();
            }
            template.Update();
        }

        /// <summary>
        /// Adds a row to the BUTTONS area holding a close button that lowers the window and exits
        /// the program when clicked. If called in work mode, the row gets 1 unit of top padding.
        /// </summary>
        public void CreateCloseButton()
        {
            Layout ButtonsLayout = new Layout(LayoutTypes.LayoutRelative)
            {
                UnitSize = new UnitSize(219, 18)
            };
            ButtonsLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            ButtonsLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenSize;
            ButtonsLayout.LayoutParam.Align = Aligns.TopCenter;

            if (ResourceSybeZo.workMode)
            {
                ButtonsLayout.LayoutParam.Padding.Top = 1;
            }

            template.AddItem("BUTTONS", ButtonsLayout);

            closeButton = new CloseButton(() => /* OnClick */
                {
                    Window.Instance.Lower();
                    program.Exit();
                });
            // Pressing Up on the button returns focus to the last chosen tab.
            closeButton.KeyEvent += BtnOnKeyEvent;

            ButtonsLayout.Add(closeButton);
            ButtonsLayout.UpdateLayout();
        }

        /// <summary>
        /// Lays out the guide of the current mode again. In work mode it first reapplies the
        /// orientation sizes and text fitting. Null checks make it do no layout work for a guide
        /// that has not been built.
        /// </summary>
        public void UpdateGuideLayout()
        {
            if (ResourceSybeZo.workMode)
            {
                WorkModeUpdateSize();

                if (WorkGuideLayout != null)
                {
                    WorkGuideLayout.UpdateLayout();
                }
            }
            else
            {
                if (NormalGuideLayout != null)
                {
                    NormalGuideLayout.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Portrait and inverse portrait set PortraitMode, and every other orientation, landscape
        /// included, clears it.
        /// </summary>
        public void CheckPortraitMode()
        {
            switch (Window.Instance.GetCurrentOrientation())
            {
                case Window.WindowOrientation.Portrait:
                case Window.WindowOrientation.PortraitInverse:
                    PortraitMode = true;
                    break;
                default:
                    PortraitMode = false;
                    break;
            }
            Logger.Debug($"PortraitMode = {PortraitMode}");
        }

        /// <summary>
        /// Resizes each work-mode text box and its layout for the current orientation, then shrinks
        /// its point size to a line limit: one line for titles, two for descriptions and the wired
        /// caption. Every view is null-checked, so it can run before or after the guide is built.
        /// It ends by laying out the text blocks and then the pages.
        /// </summary>
        public void WorkModeUpdateSize()
        {
            // Orientation is read fresh on each call, so after a rotation another call switches
            // every size pair.
            CheckPortraitMode();

            Logger.Debug("WorkModeUpdateSize Start");

            if (WirelessGuideMainTextLayout != null)
            {
                // The size is reset on every call, which also undoes the height of 16 set by a
                // previous pass before the title is judged again.
                WirelessGuideMainTextLayout.UnitSize = PortraitMode ? WirelessGuideMainTextSize_Port : WirelessGuideMainTextSize;

                if (WirelessGuideMainText != null)
                {
                    WirelessGuideMainText.UnitSize = PortraitMode ? WirelessGuideMainTextSize_Port : WirelessGuideMainTextSize;
                    WirelessGuideMainText.Update();
                    Logger.Debug($"WirelessGuideMainText line : {WirelessGuideMainText.LineCount}");

                    // The title is held to one line starting from T44. In the enlarged state the
                    // shrinking is skipped.
                    FitTextBoxLine(WirelessGuideMainText, 1, Constant.T44, true);

                    // If the title still needs more than one line in landscape, its layout grows
                    // from 9 to 16 units high so the second line has room. Portrait already uses
                    // 36.
                    if (WirelessGuideMainText.LineCount > 1 && PortraitMode == false)
                    {
                        WirelessGuideMainTextLayout.UnitSizeHeight = 16;
                    }
                }

                WirelessGuideMainTextLayout.UpdateLayout();
            }

            if (WirelessGuideSubTextLayout != null)
            {
                WirelessGuideSubTextLayout.UnitSize = PortraitMode ? WirelessGuideSubTextSize_Port : WirelessGuideSubTextSize;

                if (WirelessGuideSubText != null)
                {
                    WirelessGuideSubText.UnitSize = PortraitMode ? WirelessGuideSubTextSize_Port : WirelessGuideSubTextSize;
                    WirelessGuideSubText.Update();
                    Logger.Debug($"WirelessGuideSubText line : {WirelessGuideSubText.LineCount}");

                    // The description starts at T28 and is held to two lines.
                    FitTextBoxLine(WirelessGuideSubText, 2, Constant.T28, true);
                }

                WirelessGuideSubTextLayout.UpdateLayout();
            }

            if (WiredGuideMainTextLayout != null)
            {
                WiredGuideMainTextLayout.UnitSize = PortraitMode ? WiredGuideMainTextSize_Port : WiredGuideMainTextSize;

                if (WiredGuideMainText != null)
                {
                    WiredGuideMainText.UnitSize = PortraitMode ? WiredGuideMainTextSize_Port : WiredGuideMainTextSize;
                    WiredGuideMainText.Update();
                    Logger.Debug($"WiredGuideMainText line : {WiredGuideMainText.LineCount}");

                    FitTextBoxLine(WiredGuideMainText, 1, Constant.T44, true);

                    if (WiredGuideMainText.LineCount > 1 && PortraitMode == false)
                    {
                        WiredGuideMainTextLayout.UnitSizeHeight = 16;
                    }
                }

                WiredGuideMainTextLayout.UpdateLayout();
            }

            if (WiredGuideSubTextLayout != null)
            {
                WiredGuideSubTextLayout.UnitSize = PortraitMode ? WiredGuideSubTextSize_Port : WiredGuideSubTextSize;

                if (WiredGuideSubText != null)
                {
                    WiredGuideSubText.UnitSize = PortraitMode ? WiredGuideSubTextSize_Port : WiredGuideSubTextSize;
                    WiredGuideSubText.Update();
                    Logger.Debug($"WiredGuideSubText line : {WiredGuideSubText.LineCount}");

                    // This is the only call with enlargecheck false, so this description is shrunk
                    // even in the enlarged state.
                    FitTextBoxLine(WiredGuideSubText, 2, Constant.T28, false);
                }

                WiredGuideSubTextLayout.UpdateLayout();
            }

            if (WiredGuideImageSubTextLayout != null)
            {
                WiredGuideImageSubTextLayout.UnitSize = PortraitMode ? WiredGuideImageSubTextSize_Port : WiredGuideImageSubTextSize;

                if (WiredGuideImageSubText != null)
                {
                    WiredGuideImageSubText.UnitSize = PortraitMode ? WiredGuideImageSubTextSize_Port : WiredGuideImageSubTextSize;
                    WiredGuideImageSubText.Update();
                    Logger.Debug($"WiredGuideImageSubText line : {WiredGuideImageSubText.LineCount}");

                    // The caption starts at T24 and is held to two lines.
                    FitTextBoxLine(WiredGuideImageSubText, 2, Constant.T24, true);
                }

                WiredGuideImageSubTextLayout.UpdateLayout();
            }

            // Parents are laid out after their children: the text blocks first, then the page
            // layouts that contain them.
            if (WirelessGuideTextLayout != null)
            {
                WirelessGuideTextLayout.UpdateLayout();
            }

            if (WiredGuideTextLayout != null)
            {
                WiredGuideTextLayout.UpdateLayout();
            }

            if (WiredGuideLayout != null)
            {
                WiredGuideLayout.UpdateLayout();
            }

            if (WirelessGuideLayout != null)
            {
                WirelessGuideLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Refreshes the device-name caption of the current mode from
        /// ResourceSybeZo.GetGuideTextDeviceName and lays the guide out again. The layout calls are
        /// not null-checked, so this expects CreateGuideUI to have built the current mode's guide.
        /// </summary>
        public void UpdateSID()
        {
            if (ResourceSybeZo.workMode)
            {
                if (WirelessImageGuideDeviceNameText != null)
                {
                    WirelessImageGuideDeviceNameText.Text = ResourceSybeZo.GetGuideTextDeviceName();
                }

                WorkGuideLayout.UpdateLayout();
            }
            else
            {
                if (NormalImageGuideDeviceNameText != null)
                {
                    NormalImageGuideDeviceNameText.Text = ResourceSybeZo.GetGuideTextDeviceName();
                }

                NormalGuideLayout.UpdateLayout();
                NormalGuideImageLayout.UpdateLayout();
            }

            template.Update();
        }

        /// <summary>
        /// Raises the template's TOP area above its sibling views.
        /// </summary>
        public void RaiseToTop()
        {
            template.GetAreaLayout("TOP").RaiseToTop(); ;
        }

        /// <summary>
        /// Sets textbox to defaultsize, then, unless that step is skipped, walks a fixed list of
        /// point sizes. It applies each entry smaller than defaultsize while the text still has
        /// more than line lines. It returns at defaultsize when enlargecheck is true and the
        /// enlarge state is 1, or in portrait mode. The box never grows past defaultsize, and if
        /// the last entry still leaves too many lines, the text stays at that size.
        /// </summary>
        public void FitTextBoxLine(TextBox textbox, int line, int defaultsize, bool enlargecheck)
        {
            if (textbox == null)
            {
                Logger.Error("textbox is null");
                return;
            }

            // Resetting first undoes any shrinking from an earlier call, so a rotation or text
            // change is measured again from the default.
            textbox.PointSize = defaultsize;
            textbox.Update();

            // Only the value 1 counts as enlarged. Any other value lets shrinking go on.
            SystemConfigUtil.Instance.GetEnlargeState(out int enlargestate);
            Logger.Debug($"enlargestate is {enlargestate}");

            if (enlargecheck == true && enlargestate == 1)
            {
                Logger.Debug($"enlargestate is {enlargestate}");
                return;
            }

            if (PortraitMode)
            {
                Logger.Debug($"PortraitMode is true.");
                return;
            }

            // Entries are tried in listed order, and any entry not below defaultsize is passed
            // over without being applied. So for defaultsize T28, shrinking can only use entries
            // whose value is below T28.
            int[] TextSizeTable = { Constant.T44, Constant.T40, Constant.T36, Constant.T32, Constant.T28, Constant.T24, Constant.T20, Constant.T16, Constant.T12 };

            foreach (int size in TextSizeTable)
            {
                Logger.Debug($"textbox line : {textbox.LineCount}");
                // LineCount is read after each Update, so the check sees the effect of the size
                // just applied. Once the text is within line lines, the loop stops.
                if (textbox.LineCount > line)
                {
                    if (size < defaultsize)
                    {
                        textbox.PointSize = size;
                        textbox.Update();
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Used when work mode has no tab, so WorkGuideLayout takes focus and handles the back key
        /// itself. CreateWorkGuideLayout must have run.
        /// </summary>
        public void AddWorkLayoutBackKeyEvent()
        {
            WorkGuideLayout.KeyEvent += LayoutKeyEvent;
            // The layout must be focusable to take focus and so receive key events.
            WorkGuideLayout.Focusable = true;
            FocusManager.Instance.SetCurrentFocusView(WorkGuideLayout);
            WorkGuideLayout.UpdateLayout();
        }

        /// <summary>
        /// Switches the work-mode page when a tab is chosen. It detaches the page that was not
        /// chosen and adds the chosen one to WorkGuideLayout.
        /// </summary>
        private void OnTabEvent(object sender, Tizen.TV.FLUX.Component.Tab.TabEventArgs e)
        {
            Logger.Info("UIController OnTabEvent" + e.EventType);
            // The index is stored before the range check, so an out-of-range value is kept here
            // but never reaches lastTabIdx or changes the pages.
            SelectedTabIdx = e.clickItemIndex;

            // Only indices 0 and 1 map to pages. Any other index returns with the pages left as
            // they are.
            if (SelectedTabIdx < 0 || SelectedTabIdx >= 2)
            {
                return;
            }

            lastTabIdx = SelectedTabIdx;

            if (SelectedTabIdx == (int)GuidePageEnum.Wired)
            {
                // Pages are moved in and out of WorkGuideLayout rather than rebuilt, so their
                // texts and sizes carry over between switches.
                WirelessGuideLayout.Unparent();
                WorkGuideLayout.Add(WiredGuideLayout);
            }
            else if (SelectedTabIdx == (int)GuidePageEnum.Wireless)
            {
                WiredGuideLayout.Unparent();
                WorkGuideLayout.Add(WirelessGuideLayout);
            }
            WorkGuideLayout.UpdateLayout();
        }

        /// <summary>
        /// Logs the clicked index only.
        /// </summary>
        private void OnTabClickEvent(object sender, Tizen.TV.FLUX.Component.Tab.TabEventArgs e)
        {
            Logger.Info("OnTabClickEvent" + e.clickItemIndex);
        }

        /// <summary>
        /// Pressing Down on the tab sends focus to the close button when one exists. Every key-down
        /// is reported as handled, whatever the key. Key-up events, and events without a key or
        /// source, return false.
        /// </summary>
        private bool OnTabKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if ((null != e.Key) && (null != source))
            {
                Logger.Info("OnTabKeyEvent" + e.Key.State);
                if (e.Key.State == Key.StateType.Down)
                {
                    Logger.Debug("OnTabKeyEvent : " + e.Key.KeyPressedName + " is pressed");
                    switch (e.Key.KeyPressedName)
                    {
                        case "Down":
                            if (closeButton != null)
                            {
                                FocusManager.Instance.SetCurrentFocusView(closeButton);
                            }
                            break;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pressing Up on the close button returns focus to tab lastTabIdx when a tab exists in
        /// work mode. As in the tab handler, every key-down returns true.
        /// </summary>
        private bool BtnOnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if ((null != e.Key) && (null != source))
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    Logger.Debug("BtnOnKeyEvent : " + e.Key.KeyPressedName + " is pressed");
                    switch (e.Key.KeyPressedName)
                    {
                        case "Up":
                            if (GuideTab != null && ResourceSybeZo.workMode)
                            {
                                GuideTab?.Tab?.SetFocusTo(lastTabIdx);
                            }
                            break;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The back key on the focused WorkGuideLayout exits the program. Other key-downs are also
        /// reported as handled.
        /// </summary>
        private bool LayoutKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if ((null != e.Key) && (null != source))
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    Logger.Debug("LayoutKeyEvent : " + e.Key.KeyPressedName + " is pressed");
                    switch (e.Key.KeyPressedName)
                    {
                        case "XF86Back":
                            program.Exit();
                            break;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
