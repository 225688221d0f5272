/*
 * Builds a guide popup on its own layer that shows privacy-notice text, an optional consent
 * checkbox and continue/close buttons. The layout, wording, buttons and starting focus all depend
 * on the guide type passed to the constructor. Create builds the view tree from top to bottom,
 * adds the layer, sets the first focus, reads the page aloud, then wires the focus, key and
 * execute handlers; Deactivate undoes this. The key and execute handlers pick their action by each
 * component's Name string, so those strings must match the names given at creation. Results leave
 * through two subjects: an agreement map with a consent flag, sent at once for some types or after
 * a policies popup closes for others, and a skip signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Constant = Tizen.TV.FLUX.Component.Constant;
using Tizen.TV.FLUX;
using MimeVex.Settings.Utility;
using RendaVan.Common;
using MimeVex.ExtraService;
using MimeVex.Style;
using RendaVan.Event;
using ZenlaLix.Enum;
using ZenlaLix.Common;
using MimeVex.Utility;
using MimeVex.STComponent.Popups.PNGuide;
using Resources = SmartThingsAppResources.TextResources.Resources;
using System.Reactive.Subjects;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.Popups
{
    /// <summary>
    /// No view exists until Create runs. Some controls stay null for good depending on guideType:
    /// calmTechCheckbox, optionalMoreDetailButton, pnMoreDetailButton and closeAppButton. That is
    /// why the event wiring and focus code null-check them.
    /// </summary>
    internal class SmartThingsPNGuide
    {
        /// <summary>
        /// Filled in InitDisposeBag with the main layouts plus the checkbox and continue button,
        /// and disposed in Deactivate after every handler has been detached. A view added later
        /// must be registered here to be disposed with the rest.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Selects the variant: which texts, rows and buttons are built, where focus starts, and
        /// whether continue sends agreements at once or opens the policies popup.
        /// </summary>
        private SmartThingsPNType guideType;
        /// <summary>
        /// Policy URL entries from the caller. The details popup searches them for the
        /// PrivacyNoticeConsult entry, and the policies popup receives the whole list.
        /// </summary>
        private List<PNData> availablePPUrls;

        private Layer baseLayer;
        private RootLayout rootLayout;
        private Layout topLayout;
        private Layout middleAreaLayout;
        private Layout secondMiddleAreaLayout;
        private Layout bodyLayout;
        private Layout skinLayout;
        private Layout firstDescLayout;
        private Layout secondDescLayout;
        private Layout thirdDescLayout;
        private Layout bottomLayout;
        private Layout agreementContentLayout;
        private TextBox title;
        private TextBox connectingDeviceTitle;
        private TextBox connectingDeviceDesc;
        private TextBox autoConnectionTitle;
        private TextBox autoConnectionDesc;
        private TextBox manageAppTitle;
        private TextBox manageAppDesc;
        private TextTileSingleLine calmTechCheckbox;
        private TextBox calmTechTextBox;
        /// <summary>
        /// Set true in SetFocus and cleared by the first FocusGained that reaches the checkbox or
        /// continue-button branch; that event returns without speaking.
        /// </summary>
        private bool isFirstFocused;
        /// <summary>
        /// Built up during creation: CreatePNLayout appends the PN row text first, then
        /// CreateOptionalLayout appends the checkbox phrase. The pieces are joined with no
        /// separator, and the result ends the page announcement.
        /// </summary>
        private string ttsBodyText = string.Empty;
        /// <summary>
        /// Starts false. For types with the checkbox it mirrors each toggle. For two of the
        /// policies-popup types it is taken instead from the marketing-consent entry returned by
        /// the popup.
        /// </summary>
        private bool isCalmTechAgreed;
        private ButtonBasicText pnMoreDetailButton;
        private ButtonBasicText optionalMoreDetailButton;
        private ButtonBasicText continueButton;
        private ButtonBasicText closeAppButton;
        /// <summary>
        /// Kept as a field so that, for FooterMobile, the skip handler can be attached after the
        /// switch that creates the popup.
        /// </summary>
        private STPoliciesPopup stPoliciesPopup;

        /// <summary>
        /// Must be assigned by the owner before continue can be pressed, because OnNext is called
        /// on it with no null check. Carries the per-policy agreement map and the separate consent
        /// flag.
        /// </summary>
        public ISubject<Event<(Dictionary<PPType, bool> agreeStates, bool isCalmTechAgreed)>> PPAgreeStateChanged { get; set; }
        /// <summary>
        /// Receives OnNext(null) when the policies popup asks to skip; the owner assigns it, as
        /// with PPAgreeStateChanged.
        /// </summary>
        public ISubject<Event> PPSkipRequested { get; set; }

        /// <summary>
        /// Only stores its inputs; nothing is built or shown until Create is called.
        /// </summary>
        public SmartThingsPNGuide(SmartThingsPNType type, List<PNData> availablePPUrls)
        {
            Logger.Start();
            guideType = type;
            this.availablePPUrls = availablePPUrls;
        }

        /// <summary>
        /// Builds and shows the guide; UIInit holds the required order of steps.
        /// </summary>
        public void Create()
        {
            Logger.Start();
            UIInit();
        }

        /// <summary>
        /// Tears the guide down: removes the layer, gives focus to a view found by the custom focus
        /// algorithm, detaches the handlers InitKeyEvent attached, and disposes the bag. It is
        /// reached from the first-group continue path, the policies-popup close and skip handlers,
        /// and the Return key on close app.
        /// </summary>
        public virtual void Deactivate()
        {
            Logger.Start();
            // The layer exists only after Create, so before that point only the unhooking and the
            // disposal run.
            if (baseLayer != null)
            {
                Window.Instance.RemoveLayer(baseLayer);
                // Asks the focus algorithm for the next focusable view in the Up direction with no
                // current view given, and focuses the result so focus lands outside the removed
                // layer.
                var preFocusData = MimeVex.Utility.STCustomFocusAlgorithm.Instance.GetNextFocusableView(null, null, View.FocusDirection.Up);
                FocusManager.Instance.SetCurrentFocusView(preFocusData);
            }
            // Handlers come off before the bag disposes the views they were attached to.
            DeInitKeyEvent();
            disposeBag.Dispose();
        }

        /// <summary>
        /// Order matters at each step. The tree must exist before the layer is added and laid out,
        /// and SetFocus needs the checkbox or continue button. The announcement reads texts and
        /// ttsBodyText filled during creation, InitKeyEvent checks which optional buttons exist,
        /// and InitDisposeBag registers views that only exist now.
        /// </summary>
        private void UIInit()
        {
            Logger.Start();
            CreateLayouts();

            // The layer joins the window only after the whole tree is built, and the root layout
            // pass runs after that.
            Window.Instance.AddLayer(baseLayer);
            rootLayout.UpdateLayout();

            // Sets isFirstFocused, then focuses the checkbox or continue button according to
            // guideType; the boolean result is not used here.
            SetFocus();
            PlayGuidePageTTS();
            InitKeyEvent();
            InitDisposeBag();
        }

        /// <summary>
        /// Speaks the page as one string: the title, the three section titles and descriptions,
        /// then ttsBodyText. Example: title T, sections A/a, B/b, C/c and body X give "T, A a B b C
        /// c, X".
        /// </summary>
        private void PlayGuidePageTTS()
        {
            Logger.Info("PlayGuidePageTTS => ttsBodyText ? " + ttsBodyText);
            string msg = title.Text + ", " + connectingDeviceTitle.Text + " " + connectingDeviceDesc.Text + " " + autoConnectionTitle.Text + " "
                         + autoConnectionDesc.Text + " " + manageAppTitle.Text + " " + manageAppDesc.Text + ", " + ttsBodyText;
            TtsService.Instance.Play(msg);
        }

        /// <summary>
        /// Returns false and leaves focus untouched for any type not listed in the switch.
        /// </summary>
        private bool SetFocus()
        {
            isFirstFocused = true;

            // The first four types are exactly those for which CreateOptionalLayout builds the
            // checkbox, so calmTechCheckbox is non-null here. The other four start on the continue
            // button, which every type builds.
            switch (guideType)
            {
                case SmartThingsPNType.Minimum:
                case SmartThingsPNType.Basic:
                case SmartThingsPNType.Caoct:
                case SmartThingsPNType.IoTHubOptional:
                    return FocusManager.Instance.SetCurrentFocusView(calmTechCheckbox);
                case SmartThingsPNType.BixbyDreamKorea:
                case SmartThingsPNType.Bixby:
                case SmartThingsPNType.CaoctDreamKorea:
                case SmartThingsPNType.FooterMobile:
                    return FocusManager.Instance.SetCurrentFocusView(continueButton);
            }

            return false;
        }

        /// <summary>
        /// Builds the tree in display order: top area, then the middle area (which also appends the
        /// agreement area after itself), then the bottom button row. Each area adds itself to
        /// rootLayout.
        /// </summary>
        private void CreateLayouts()
        {
            Logger.Start();
            baseLayer = new Layer();
            rootLayout = new RootLayout(baseLayer, LayoutTypes.Vertical, true);
            rootLayout.LayoutParam.ItemGap = 0;
            // Every touch on the root goes to RootLayoutTouchEvent.
            rootLayout.TouchEvent += RootLayoutTouchEvent;

            CreateTopArea();
            CreateMiddleArea();
            CreateBottomArea();
        }

        /// <summary>
        /// Returning true marks each touch on the root layout as handled, so it is not passed on to
        /// other handlers.
        /// </summary>
        private bool RootLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            // Consume Touch Event.
            Logger.Info("Consume Please!!!");
            return true;
        }

        /// <summary>
        /// Registers views for disposal in Deactivate. It runs last in UIInit, because the layouts
        /// and controls are created by CreateLayouts.
        /// </summary>
        private void InitDisposeBag()
        {
            disposeBag.Add(topLayout);
            disposeBag.Add(middleAreaLayout);
            disposeBag.Add(secondMiddleAreaLayout);
            disposeBag.Add(bodyLayout);
            disposeBag.Add(skinLayout);
            disposeBag.Add(firstDescLayout);
            disposeBag.Add(secondDescLayout);
            disposeBag.Add(bodyLayout);
            disposeBag.Add(thirdDescLayout);
            disposeBag.Add(bottomLayout);
            disposeBag.Add(calmTechCheckbox);
            disposeBag.Add(continueButton);
        }

        /// <summary>
        /// Returns a new divider on each call; CreateSkinArea calls it twice, once between each
        /// pair of description blocks.
        /// </summary>
        private Divider CreatelineDivider()
        {
            return new Divider("I_DividerH")
            {
                UnitSize = new UnitSize(140, 1),
                LayoutParam = new FluxLayoutParam
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.ResizeByChild,
                }
            };
        }

        /// <summary>
        /// Header band holding only the title text box; it is added to the root first, so it sits
        /// at the top of the vertical layout.
        /// </summary>
        private void CreateTopArea()
        {
            Logger.Start();
            topLayout = new Layout()
            {
                Name = "topLayout",
                UnitSize = new UnitSize(219, 27),
                LayoutParam = new FluxLayoutParam
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.Base,
                    HeightResizePolicy = ResizePolicyTypes.ResizeByChild,
                    Align = Aligns.Middle,
                    ItemGap = 0
                }
            };

            // "{0}" in the resource becomes the name text from SettingsUtil; if the resource is
            // null, the "?." leaves Text null.
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "title",
                UnitSize = new UnitSize(219, 11),
                Text = Resources.TV_SID_DIGITALBUTLER_MIX_CAOCT_APP_GUIDE?.Replace("{0}", SettingsUtil.GetSTNameText()),
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T60,
                OverflowOption = 2,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Base;

            topLayout.Add(title);
            topLayout.UpdateLayout();

            rootLayout.Add(topLayout);
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Creates the middle band and its three description containers, then fills the band. The
        /// body image goes first, so it sits left of the text column in the horizontal band. The
        /// band is added to the root, then the agreement area is built below it.
        /// </summary>
        private void CreateMiddleArea()
        {
            middleAreaLayout = new Layout
            {
                Name = "middleAreaLayout",
                UnitSize = new UnitSize(219, 61),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Horizontal,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.Middle
                }
            };

            // The text column's width may shrink from 148 to 120, and its height may range from 61
            // to 135 as its contents need.
            skinLayout = new Layout
            {
                Name = "skinLayout",
                UnitSize = new UnitSize(148, 61),
                MinimumUnitSize = new UnitSize(120, 61),
                MaximumUnitSize = new UnitSize(148, 135),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.Left,
                    ItemGap = 0,
                    Padding = new Padding() { Left = 4, Top = 8, Right = 4, Bottom = 4 }
                }
            };

            firstDescLayout = new Layout
            {
                Name = "firstDescLayout",
                UnitSize = new UnitSize(138, 18),
                LayoutParam = new FluxLayoutParam
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.Base,
                    HeightResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    ItemGap = 0,
                    Padding = new Padding() { Bottom = 1 }
                }
            };

            secondDescLayout = new Layout
            {
                Name = "secondDescLayout",
                UnitSize = new UnitSize(138, 18),
                LayoutParam = new FluxLayoutParam
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.Base,
                    HeightResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    ItemGap = 0,
                }
            };

            thirdDescLayout = new Layout()
            {
                Name = "thirdDescLayout",
                UnitSize = new UnitSize(138, 18),
                LayoutParam = new FluxLayoutParam
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.Base,
                    HeightResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    ItemGap = 0,
                }
            };

            //Create Body Area
            CreateBodyArea();

            //Create Skin Area
            CreateSkinArea();

            // The middle band must be in the root before CreateAgreementArea runs, since that
            // method appends its own layout to the root and root order is display order.
            rootLayout.Add(middleAreaLayout);
            rootLayout.UpdateLayout();

            CreateAgreementArea();
        }
        /// <summary>
        /// Left part of the middle band: a fixed-width column holding only the illustration image
        /// loaded from the app's resource directory.
        /// </summary>
        private void CreateBodyArea()
        {
            bodyLayout = new Layout
            {
                Name = "bodyLayout",
                MinimumUnitSize = new UnitSize(70, 91),
                UnitSize = new UnitSize(70, 91),
                MaximumUnitSize = new UnitSize(70, 135),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.Middle,
                    ItemGap = 0
                }
            };

            // Not focusable, so key focus moves only among the checkbox and buttons.
            ImageBox guideImage = new ImageBox("C_ImageBox_01")
            {
                UnitSize = new UnitSize(70, 55),
                ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "image_internal/st_guidepage_illust.svg",
                ScaleType = ImageBox.ScaleTypes.CenterInside,
                Focusable = false,
            };
            bodyLayout.Add(guideImage);
            bodyLayout.UpdateLayout();

            middleAreaLayout.Add(bodyLayout);
            middleAreaLayout.UpdateLayout();
        }

        /// <summary>
        /// Fills the three description blocks with a title and a description each. It stacks them
        /// in skinLayout with a divider between neighbours, then adds skinLayout to the middle band
        /// after bodyLayout. All titles share one size and all descriptions another.
        /// </summary>
        private void CreateSkinArea()
        {
            var titleUnitSize = new UnitSize(138, 7);
            var desUnitSize = new UnitSize(138, 11);
            // CommonUtility.IsIoTHubSupported picks the text: hub-completion text when true,
            // otherwise the auto-connection text with "{0}" replaced by the name text. The
            // description below makes the same choice.
            connectingDeviceTitle = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "connectingDeviceTitle",
                Text = CommonUtility.IsIoTHubSupported() ?
                       Resources.TV_SID_ST_CCDEC_BUILT_IN_IOT_HUB_COMPLETION :
                       Resources.TV_SID_DIGITALBUTLER_MIX_CADEC_AUTO_CONNECTION_KR_ST?.Replace("{0}", SettingsUtil.GetSTNameText()),
                UnitSize = titleUnitSize,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 2,
                PointSize = Constant.T32,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(0, 0, 0, 0)
            };

            connectingDeviceTitle.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            // When the hub is supported, "{0}" is replaced by SettingsUtil.STHubText(); otherwise
            // it is replaced by GetSTNameText(). Either branch yields null if the resource lookup
            // returns null.
            connectingDeviceDesc = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "connectingDeviceDesc",
                Text = CommonUtility.IsIoTHubSupported() ?
                        SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCDEC_USE_BUILTIN_SUPPORTS_MATTER_IOT")?.Replace("{0}", SettingsUtil.STHubText()) :
                        SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCMAR_LOG_IN_SAME_ACCOUNT_DEVICE_MOBILE_AUTO")?.Replace("{0}", SettingsUtil.GetSTNameText()),
                UnitSize = desUnitSize,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                UnitPadding = new Extents(0, 0, 0, 1),
                WidthResizePolicy = ResizePolicyType.FillToParent,
            };
            connectingDeviceDesc.ThemeColor["TextColor"].ColorChip = "CC_Basic160";

            firstDescLayout.Add(connectingDeviceTitle);
            firstDescLayout.Add(connectingDeviceDesc);
            firstDescLayout.UpdateLayout();

            autoConnectionTitle = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "autoConnectionTitle",
                Text = Resources.TV_SID_ST_MIX_CCMAR_MANAGE_ST_GLANCE?.Replace("{0}", SettingsUtil.GetSTNameText()),
                UnitSize = titleUnitSize,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 2,
                PointSize = Constant.T32,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(0, 0, 0, 0)
            };
            autoConnectionTitle.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            autoConnectionDesc = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "autoConnectionDesc",
                Text = Resources.TV_SID_ST_CCDEC_CONTROL_REG_DEVICES_CHECK_INFO_MAP_VIEW,
                UnitSize = desUnitSize,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                UnitPadding = new Extents(0, 0, 0, 1),
                WidthResizePolicy = ResizePolicyType.FillToParent,
            };
            autoConnectionDesc.ThemeColor["TextColor"].ColorChip = "CC_Basic160";

            secondDescLayout.Add(autoConnectionTitle);
            secondDescLayout.Add(autoConnectionDesc);
            secondDescLayout.UpdateLayout();


            manageAppTitle = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "manageAppTitle",
                Text = Resources.TV_SID_DIGITALBUTLER_MIX_CADEC_CONNECTING_DEVICE_VIA?.Replace("{0}", SettingsUtil.GetRepDeviceTextResource(string.Empty)),
                UnitSize = titleUnitSize,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 2,
                PointSize = Constant.T32,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(0, 0, 0, 0)
            };
            manageAppTitle.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            manageAppDesc = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "manageAppDesc",
                Text = SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCDEC_ON_MAKE_EASY_DETECT_REG")?.Replace("{0}", SettingsUtil.GetSTNameText()),
                UnitSize = desUnitSize,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                UnitPadding = new Extents(0, 0, 0, 1),
                WidthResizePolicy = ResizePolicyType.FillToParent,
            };
            manageAppDesc.ThemeColor["TextColor"].ColorChip = "CC_Basic160";

            thirdDescLayout.Add(manageAppTitle);
            thirdDescLayout.Add(manageAppDesc);
            thirdDescLayout.UpdateLayout();

            // This order is the on-screen order of the column: first block, divider, second block,
            // divider, third block.
            skinLayout.Add(firstDescLayout);
            skinLayout.Add(CreatelineDivider());
            skinLayout.Add(secondDescLayout);
            skinLayout.Add(CreatelineDivider());
            skinLayout.Add(thirdDescLayout);
            skinLayout.UpdateLayout();

            middleAreaLayout.Add(skinLayout);
            middleAreaLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds the shaded agreement box below the middle band: the PN row first, then the
        /// optional checkbox row. These two calls set both the display order and the order of
        /// ttsBodyText. The type may skip either row.
        /// </summary>
        private void CreateAgreementArea()
        {
            secondMiddleAreaLayout = new Layout
            {
                Name = "secondMiddleAreaLayout",
                UnitSize = new UnitSize(229, 30),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.Base,
                    HeightResizePolicy = ResizePolicyTypes.ResizeByChild,
                    Align = Aligns.Center,
                    Padding = new Padding()
                    {
                        Left = 0,
                        Top = 0,
                        Bottom = 0,
                        Right = 0
                    },
                    ItemGap = 0
                }
            };

            // Shaded box whose height follows its rows; its width fills the parent but does not go
            // below 80.
            agreementContentLayout = new Layout
            {
                Name = "agreementContentLayout",
                ThemeBackgroundColorChip = "CC_BG220",
                UnitSize = new UnitSize(209, 30),
                MinimumUnitSize = new UnitSize(80, 30),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Vertical,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.ResizeByChild,
                    Align = Aligns.Left,
                    Padding = new Padding()
                    {
                        Left = 3,
                        Top = 2,
                        Bottom = 2,
                        Right = 3
                    },
                    ItemGap = 0
                }
            };

            //CreatePNLayout
            CreatePNLayout();

            //CreateCalmTechLayout
            CreateOptionalLayout();

            agreementContentLayout.UpdateLayout();

            secondMiddleAreaLayout.Add(agreementContentLayout);
            secondMiddleAreaLayout.UpdateLayout();

            rootLayout.Add(secondMiddleAreaLayout);
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds the consent row only for Minimum, Basic, Caoct and IoTHubOptional: a checkbox
        /// tile showing the optional-onboarding text with "{0}" filled, and a view-details button
        /// beside it. For any other type the string is empty, the method returns early, and
        /// calmTechCheckbox and optionalMoreDetailButton stay null.
        /// </summary>
        private void CreateOptionalLayout()
        {
            string optionalLayoutString = (guideType == SmartThingsPNType.Minimum || guideType == SmartThingsPNType.Basic
                                           || guideType == SmartThingsPNType.Caoct || guideType == SmartThingsPNType.IoTHubOptional) ?
                Resources.TV_SID_ST_MIX_CDFEB_OPTIONAL?.Replace("{0}", Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING) : string.Empty;

            if (optionalLayoutString.IsNullOrEmpty())
            {
                return;
            }

            var optionalLayout = new Layout
            {
                Name = "optionalLayout",
                UnitSize = new UnitSize(205, 10),
                MaximumUnitSize = new UnitSize(205, 10),
                MinimumUnitSize = new UnitSize(100, 10),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Horizontal,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.ResizeByChild,
                    Align = Aligns.Left,
                    ItemGap = 3
                }
            };

            var calmTechLayout = new Layout
            {
                Name = "calmTechLayout",
                UnitSize = new UnitSize(165, 10),
                MinimumUnitSize = new UnitSize(75, 10),
                MaximumUnitSize = new UnitSize(165, 10),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Horizontal,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    Align = Aligns.Left,
                    Padding = new Padding()
                    {
                        Left = 4,
                        Right = 2
                    },
                    ItemGap = 2
                }
            };

            calmTechTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "calmTechTextBox",
                PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 1,
                Text = optionalLayoutString,
                MinimumUnitSize = new UnitSize(60, 6),
                UnitSize = new UnitSize(154, 6),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };
            calmTechTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";

            var textTileUnitSize = new UnitSize(152, 6);

            // Focusable tile with a visible checkbox and auto-scrolling main text.
            // SetCamlTechCheckbox toggles its Checked state, and the TTS phrases read that state.
            calmTechCheckbox = new TextTileSingleLine("C_TextTileSingleLine_04", true)
            {
                Name = "calmTechCheckbox",
                MinimumUnitSize = new UnitSize(60, 6),
                MaximumUnitSize = textTileUnitSize,
                UnitSize = textTileUnitSize,
                MainText = optionalLayoutString,
                MainTextPropertyMap = new Dictionary<string, object>
                {
                    {"TextWeight", "QuavilorOneUI_400"},
                    {"PointSize", Constant.T24},
                    {"EnableAutoScroll", true}
                },
                InfoAreaAlignment = Aligns.Left,
                MainTextHorizontalAlignment = HorizontalAlignment.Begin,
                WidthResizePolicy = ResizePolicyType.FitToChildren,
                CheckBoxVisibility = true,
                Focusable = true,
                ProgressBarVisibility = false,
                ImageBoxVisibility = false,
                SubText1Visibility = false
            };

            // Opens the consent details popup when executed or when Return is pressed on it.
            optionalMoreDetailButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Name = "optionalMoreDetailButton",
                UnitSize = new UnitSize(39, 8),
                Text = Resources.TV_SID_ACCOUNT_VIEW_DETAILS,
                Focusable = true
            };

            calmTechLayout.Add(calmTechCheckbox);
            calmTechLayout.UpdateLayout();

            optionalLayout.Add(calmTechLayout);
            optionalLayout.Add(optionalMoreDetailButton);
            optionalLayout.UpdateLayout();

            agreementContentLayout.Add(optionalLayout);

            // Builds the checkbox phrase for the page announcement: the checkbox word, then the
            // checked or unchecked word, then the row text, joined by ", ". It is appended after
            // any PN text already in ttsBodyText.
            string calmTechState = calmTechCheckbox.Checked ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED;
            string camlTechTTsString = Resources.COM_TV_SID_CHECKBOX + ", " + calmTechState + ", " + optionalLayoutString;
            ttsBodyText = ttsBodyText + camlTechTTsString;
        }

        /// <summary>
        /// Builds the privacy-notice row: a text box with a type-specific message and, for most
        /// types, a view-details button. Returns without adding anything when the type has no
        /// message.
        /// </summary>
        private void CreatePNLayout()
        {
            Layout pnLayout;
            Layout pnTextLayout;
            TextBox pnTextBox;
            UnitSize layoutUnitSize;
            UnitSize layoutMaxUnitSize;
            UnitSize layoutMinUnitSize;
            UnitSize textLayoutUnitSize;
            UnitSize textLayoutMaxUnitSize;
            UnitSize textLayoutMinUnitSize;
            UnitSize textBoxUnitSize;
            UnitSize textBoxMaxUnitSize;
            UnitSize textBoxMinUnitSize;

            // FooterMobile gets a taller row (20 instead of 12) and a text box twice as tall (12
            // instead of 6), with widths unchanged. All other types share the smaller sizes.
            if (guideType != SmartThingsPNType.FooterMobile)
            {
                layoutUnitSize = new UnitSize(205, 12);
                layoutMaxUnitSize = new UnitSize(205, 12);
                layoutMinUnitSize = new UnitSize(100, 12);
                textLayoutUnitSize = new UnitSize(165, 12);
                textLayoutMaxUnitSize = new UnitSize(165, 12);
                textLayoutMinUnitSize = new UnitSize(75, 12);
                textBoxUnitSize = new UnitSize(154, 6);
                textBoxMaxUnitSize = new UnitSize(154, 6);
                textBoxMinUnitSize = new UnitSize(60, 6);
            }
            else
            {
                layoutUnitSize = new UnitSize(205, 20);
                layoutMaxUnitSize = new UnitSize(205, 20);
                layoutMinUnitSize = new UnitSize(100, 20);
                textLayoutUnitSize = new UnitSize(165, 20);
                textLayoutMaxUnitSize = new UnitSize(165, 20);
                textLayoutMinUnitSize = new UnitSize(75, 20);
                textBoxUnitSize = new UnitSize(154, 12);
                textBoxMaxUnitSize = new UnitSize(154, 12);
                textBoxMinUnitSize = new UnitSize(60, 12);
            }

            // False for two types. Minimum also falls to the default case below and returns before
            // the button is built, so the flag only changes the result for the other of the two.
            bool showMoreDetails = guideType != SmartThingsPNType.Bixby && guideType != SmartThingsPNType.Minimum;
            string pnString;

            // Each listed type fills its placeholders with the privacy-notice label; some also
            // fill a second label or the name text. Minimum, Basic, IoTHubOptional and any
            // unlisted type fall to default and get no PN row.
            switch (guideType)
            {
                case SmartThingsPNType.BixbyDreamKorea:
                    pnString = Resources.DREAM_SAC_BODY_CHECK_OUR_PS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA?.Replace("%s", Resources.PC_ST_OPT_PRIVACY_NOTICE);
                    break;
                case SmartThingsPNType.Caoct:
                    pnString = Resources.DREAM_SAC_BODY_BY_CONTINUING_YOU_AGREE_TO_THE_PS?.Replace("%s", Resources.PC_ST_OPT_PRIVACY_NOTICE);
                    break;
                case SmartThingsPNType.Bixby:
                    pnString = Resources.DREAM_BIX_BODY_CHECK_OUR_P1SS_AND_P2SS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA?.Replace("%1$s", Resources.PC_ST_OPT_PRIVACY_NOTICE)?.Replace("%2$s", Resources.MIDS_SPAY_HEADER_LOCATION_TERMS_OF_SERVICE);
                    break;
                case SmartThingsPNType.CaoctDreamKorea:
                    pnString = Resources.DREAM_SAC_BODY_CHECK_THE_PS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA_AND_COMPLY_WITH_THE_PERSONAL_DATA_PROTECTION_LAW?.Replace("%s", Resources.PC_ST_OPT_PRIVACY_NOTICE);
                    break;
                case SmartThingsPNType.FooterMobile:
                    pnString = Resources.TV_SID_ST_MIX_CDFEB_KNOW_HOW_HANDLE_PERSONL_INFO_MSG?.Replace("{0}", Resources.PC_ST_OPT_PRIVACY_NOTICE)?.Replace("{1}", SettingsUtil.GetSTNameText());
                    break;
                default:
                    pnString = string.Empty;
                    break;
            }

            // Types from the default case end here, so pnMoreDetailButton stays null and
            // ttsBodyText gets no PN text.
            if (pnString == string.Empty)
            {
                return;
            }

            pnLayout = new Layout
            {
                Name = "pnLayout",
                UnitSize = layoutUnitSize,
                MaximumUnitSize = layoutMaxUnitSize,
                MinimumUnitSize = layoutMinUnitSize,
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Horizontal,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.ResizeByChild,
                    Align = Aligns.Left,
                    ItemGap = 3
                }
            };

            pnTextLayout = new Layout
            {
                Name = "pnTextLayout",
                UnitSize = textLayoutUnitSize,
                MaximumUnitSize = textLayoutMaxUnitSize,
                MinimumUnitSize = textLayoutMinUnitSize,
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Horizontal,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    Align = Aligns.Left,
                    ItemGap = 2,
                    Padding = new Padding()
                    {
                        Left = 4,
                        Right = 2
                    }
                }
            };

            pnTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "pnTextBox",
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 1,
                Text = pnString,
                UnitSize = textBoxUnitSize,
                MaximumUnitSize = textBoxMaxUnitSize,
                MinimumUnitSize = textBoxMinUnitSize,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };
            pnTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";

            pnTextLayout.Add(pnTextBox);
            pnTextLayout.UpdateLayout();

            pnLayout.Add(pnTextLayout);

            // When built, the button sits right of the text in the horizontal row. It is the
            // Up-key target from continue and close when no checkbox exists.
            if (showMoreDetails)
            {
                pnMoreDetailButton = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    Name = "pnMoreDetailButton",
                    UnitSize = new UnitSize(39, 8),
                    Text = Resources.TV_SID_ACCOUNT_VIEW_DETAILS,
                    Focusable = true
                };

                pnLayout.Add(pnMoreDetailButton);
            }

            pnLayout.UpdateLayout();
            agreementContentLayout.Add(pnLayout);

            // Runs before CreateOptionalLayout appends its checkbox phrase, so the PN text comes
            // first in the spoken body.
            ttsBodyText = ttsBodyText + pnTextBox.Text;
        }

        /// <summary>
        /// Adds a horizontal button row as the last child of the root, below the agreement area.
        /// </summary>
        private void CreateBottomArea()
        {
            bottomLayout = new Layout
            {
                Name = "BottomLayout",
                UnitSize = new UnitSize(219, 17),
                MinimumUnitSize = new UnitSize(119, 17),
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.Horizontal,
                    WidthResizePolicy = ResizePolicyTypes.Base,
                    HeightResizePolicy = ResizePolicyTypes.AlwaysShrink,
                    Align = Aligns.Middle,
                    ItemGap = 5
                }
            };

            CreateButtonLayout();

            rootLayout.Add(bottomLayout);
            rootLayout.UpdateLayout();
        }

        private void CreateButtonLayout()
        {
            // IoTHubOptional labels the button as agree; every other type uses the continue label.
            string continueText = guideType == SmartThingsPNType.IoTHubOptional ?
                Resources.COM_SID_AGREE : Resources.TV_SID_NETWORK_SETTINGS_CAAUG_CONTINUE;

            continueButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Name = "continueButton",
                UnitSize = SceneRecommendation.ButtonSize,
                Text = continueText,
                Focusable = true
            };
            bottomLayout.Add(continueButton);

            // These four types add a close-app button to the right of continue; any other type
            // shows continue alone.
            switch (guideType)
            {
                case SmartThingsPNType.CaoctDreamKorea:
                case SmartThingsPNType.Bixby:
                case SmartThingsPNType.FooterMobile:
                case SmartThingsPNType.IoTHubOptional:
                    closeAppButton = new ButtonBasicText("C_ButtonBasicText_01")
                    {
                        Name = "closeAppButton",
                        UnitSize = SceneRecommendation.ButtonSize,
                        Text = Resources.DREAM_SAC_BUTTON_CLOSE_APP_20,
                        Focusable = true
                    };
                    bottomLayout.Add(closeAppButton);
                    break;
            }

            bottomLayout.UpdateLayout();
        }

        /// <summary>
        /// Runs when continue is triggered. The first four types commit at once and then
        /// Deactivate. The next three open the policies popup and wait for its close or skip event;
        /// any other type throws ArgumentException.
        /// </summary>
        private void SendAgreementsOrOpenPoliciesPopup()
        {
            Logger.Start();
            Logger.Info($"PN type : {guideType}");
            switch (guideType)
            {
                case SmartThingsPNType.Minimum:
                case SmartThingsPNType.Basic:
                case SmartThingsPNType.Caoct:
                case SmartThingsPNType.IoTHubOptional:
                    // The map holds only PrivacyNoticeConsult set to true. The consent choice
                    // travels as the separate flag, read from isCalmTechAgreed as last toggled.
                    PPAgreeStateChanged.OnNext(new Event<(Dictionary<PPType, bool> agreeStates, bool isCalmTechAgreed)>
                                                        ((new Dictionary<PPType, bool> { { PPType.PrivacyNoticeConsult, true } }, isCalmTechAgreed)));
                    Deactivate();
                    break;
                case SmartThingsPNType.Bixby:
                case SmartThingsPNType.CaoctDreamKorea:
                case SmartThingsPNType.FooterMobile:
                    // The popup receives the current focus view, the type and the URL list. The
                    // guide stays active until OnPoliciesPopupClosed or OnSkipPNRequested
                    // deactivates it.
                    stPoliciesPopup = new STPoliciesPopup(FocusManager.Instance.GetCurrentFocusView(), guideType, availablePPUrls);
                    stPoliciesPopup.PoliciesPopupClosed += OnPoliciesPopupClosed;
                    stPoliciesPopup.Activate();
                    break;
                default:
                    throw new ArgumentException($"{guideType} is not supported yet.");
            }

            // Only FooterMobile listens for a skip request. The switch above has just created
            // stPoliciesPopup for this type, so it is non-null here.
            if (guideType == SmartThingsPNType.FooterMobile)
            {
                stPoliciesPopup.SkipPNRequested += OnSkipPNRequested;
            }
        }

        /// <summary>
        /// Handles the policies popup closing. For two types the marketing-consent entry moves out
        /// of the map into isCalmTechAgreed. For FooterMobile it stays in the map and must be true
        /// like the rest. If any remaining value is false the guide stays up; otherwise it
        /// deactivates and sends the map.
        /// </summary>
        private void OnPoliciesPopupClosed(object sender, PNEventArgs e)
        {
            Logger.Start();

            var dict = e.AgreeStates;
            if (dict.ContainsKey(PPType.SmartThingsEUmarketingConsent))
            {
                // Example: for CaoctDreamKorea, a map of privacy notice true and marketing consent
                // false sets isCalmTechAgreed to false and leaves only the true entry, which
                // passes the check below. The same map for FooterMobile fails it.
                if (guideType == SmartThingsPNType.Bixby || guideType == SmartThingsPNType.CaoctDreamKorea)
                {
                    isCalmTechAgreed = dict[PPType.SmartThingsEUmarketingConsent];
                    // The removal edits the dictionary taken from the event args, and that same
                    // dictionary is sent on below.
                    dict.Remove(PPType.SmartThingsEUmarketingConsent);
                }
            }

            Logger.Info($"isCalmTechAgreed : {isCalmTechAgreed}");
            // ANDs all values: {true, true} gives true, {true, false} gives false. Aggregate
            // without a seed throws InvalidOperationException if the map is empty after the
            // removal.
            if (!dict.Select(kv => kv.Value).Aggregate((agreeState, next) => agreeState & next))
            {
                Logger.Info("PP is not agreed. Close policy popup only.");
                return;
            }

            // On this path the guide is torn down before the event is sent, the reverse of the
            // first-group path in SendAgreementsOrOpenPoliciesPopup.
            Deactivate();
            PPAgreeStateChanged.OnNext(new Event<(Dictionary<PPType, bool> agreeStates, bool isCalmTechAgreed)>((dict, isCalmTechAgreed)));
        }

        /// <summary>
        /// Skip path from the policies popup: deactivates the guide, then signals the owner through
        /// PPSkipRequested with a null payload.
        /// </summary>
        private void OnSkipPNRequested(object sender, EventArgs c)
        {
            Logger.Start();

            Logger.Info($"User don't agree Private Notice yet. Launch app limited mode.");
            Deactivate();
            PPSkipRequested.OnNext(null);
        }

        /// <summary>
        /// Flips the checkbox and copies the new value into isCalmTechAgreed, which the continue
        /// path sends; then speaks only the new state word.
        /// </summary>
        private void SetCamlTechCheckbox()
        {
            Logger.Start();

            calmTechCheckbox.Checked = !calmTechCheckbox.Checked;
            isCalmTechAgreed = calmTechCheckbox.Checked;
            Logger.Info($"isCalmTechAgreed ? {isCalmTechAgreed}");

            string state = calmTechCheckbox.Checked ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED;
            TtsService.Instance.Play(state);
        }

        /// <summary>
        /// Attaches the same three handlers to each control this type built; the null checks cover
        /// controls the type did not build. It must stay in step with DeInitKeyEvent so Deactivate
        /// detaches exactly what was attached.
        /// </summary>
        private void InitKeyEvent()
        {
            Logger.Start();
            if (calmTechCheckbox != null)
            {
                calmTechCheckbox.FocusGained += OnFocusGained;
                calmTechCheckbox.KeyEvent += OnButtonKeyEvent;
                calmTechCheckbox.Execute += OnButtonExecuted;
            }

            if (optionalMoreDetailButton != null)
            {
                optionalMoreDetailButton.FocusGained += OnFocusGained;
                optionalMoreDetailButton.KeyEvent += OnButtonKeyEvent;
                optionalMoreDetailButton.Execute += OnButtonExecuted;
            }

            if (pnMoreDetailButton != null)
            {
                pnMoreDetailButton.FocusGained += OnFocusGained;
                pnMoreDetailButton.KeyEvent += OnButtonKeyEvent;
                pnMoreDetailButton.Execute += OnButtonExecuted;
            }

            if (continueButton != null)
            {
                continueButton.FocusGained += OnFocusGained;
                continueButton.KeyEvent += OnButtonKeyEvent;
                continueButton.Execute += OnButtonExecuted;
            }

            if (closeAppButton != null)
            {
                closeAppButton.FocusGained += OnFocusGained;
                closeAppButton.KeyEvent += OnButtonKeyEvent;
                closeAppButton.Execute += OnButtonExecuted;
            }
        }

        /// <summary>
        /// Removes exactly the handlers InitKeyEvent added, with the same null checks.
        /// </summary>
        private void DeInitKeyEvent()
        {
            Logger.Start();
            if (calmTechCheckbox != null)
            {
                calmTechCheckbox.FocusGained -= OnFocusGained;
                calmTechCheckbox.KeyEvent -= OnButtonKeyEvent;
                calmTechCheckbox.Execute -= OnButtonExecuted;
            }

            if (optionalMoreDetailButton != null)
            {
                optionalMoreDetailButton.FocusGained -= OnFocusGained;
                optionalMoreDetailButton.KeyEvent -= OnButtonKeyEvent;
                optionalMoreDetailButton.Execute -= OnButtonExecuted;
            }

            if (pnMoreDetailButton != null)
            {
                pnMoreDetailButton.FocusGained -= OnFocusGained;
                pnMoreDetailButton.KeyEvent -= OnButtonKeyEvent;
                pnMoreDetailButton.Execute -= OnButtonExecuted;
            }

            if (continueButton != null)
            {
                continueButton.FocusGained -= OnFocusGained;
                continueButton.KeyEvent -= OnButtonKeyEvent;
                continueButton.Execute -= OnButtonExecuted;
            }

            if (closeAppButton != null)
            {
                closeAppButton.FocusGained -= OnFocusGained;
                closeAppButton.KeyEvent -= OnButtonKeyEvent;
                closeAppButton.Execute -= OnButtonExecuted;
            }
        }

        /// <summary>
        /// Speaks a short description of the control that gained focus, found by its Name. The
        /// checkbox tile gives the checkbox word, its state and its text; buttons give their text
        /// plus the button word. A Name not matched below leaves focusedButton empty, and the empty
        /// string is still played.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();
            string focusedButton = string.Empty;
            if (!(sender is Component component))
            {
                Logger.Fatal("cast failed.");
                return;
            }

            string componentName = component.Name;
            Logger.Info($"Focus gained event is emitted from {componentName}.");

            if (componentName.Equals("calmTechCheckbox"))
            {
                if (sender is TextTileSingleLine singleLine)
                {
                    Logger.Info($"isFirstFocused : {isFirstFocused}");
                    // The first focus event on either the checkbox or the continue button returns
                    // here once; whichever of the two gets it clears the flag for both.
                    if (isFirstFocused)
                    {
                        isFirstFocused = false;
                        return;
                    }

                    string calmTechState = singleLine.Checked ? Resources.COM_TV_SID_CHECKED : Resources.COM_TV_SID_UNCHECKED;
                    focusedButton = Resources.COM_TV_SID_CHECKBOX + ", " + calmTechState + ", " + singleLine.MainText;
                }
            }
            else if (componentName.Equals("optionalMoreDetailButton"))
            {
                if (sender is ButtonBasicText buttonBasicText)
                {
                    focusedButton = buttonBasicText.Text + ", " + Resources.TV_SID_BUTTON;
                }
            }
            else if (componentName.Equals("pnMoreDetailButton"))
            {
                if (sender is ButtonBasicText buttonBasicText)
                {
                    focusedButton = buttonBasicText.Text + ", " + Resources.TV_SID_BUTTON;
                }
            }
            else if (componentName.Equals("continueButton"))
            {
                if (sender is ButtonBasicText buttonBasicText)
                {
                    Logger.Info($"isFirstFocused : {isFirstFocused}");
                    if (isFirstFocused)
                    {
                        isFirstFocused = false;
                        return;
                    }

                    focusedButton = buttonBasicText.Text + ", " + Resources.TV_SID_BUTTON;
                }
            }
            else if (componentName.Equals("closeAppButton"))
            {
                if (sender is ButtonBasicText buttonBasicText)
                {
                    focusedButton = buttonBasicText.Text + ", " + Resources.TV_SID_BUTTON;
                }
            }

            TtsService.Instance.Play(focusedButton);
        }

        /// <summary>
        /// Execute handler that dispatches on Name, like the key handler. The checkbox toggles, the
        /// two details buttons open their popups, continue runs the agreement path, and close app
        /// requests exit.
        /// </summary>
        private void OnButtonExecuted(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            if (!(sender is Component component))
            {
                Logger.Fatal("cast failed.");
                return;
            }

            string componentName = component.Name;
            Logger.Info($"Button executed event is emitted from {componentName}.");

            if (componentName.Equals("calmTechCheckbox"))
            {
                if (component is TextTileSingleLine)
                {
                    SetCamlTechCheckbox();
                }
            }
            else if (componentName.Equals("optionalMoreDetailButton"))
            {
                if (sender is ButtonBasicText)
                {
                    var stCalmTechMoreDetailPopup = new CalmTechMoreDetailPopup(FocusManager.Instance.GetCurrentFocusView());
                    stCalmTechMoreDetailPopup.Activate();
                }
            }
            else if (componentName.Equals("pnMoreDetailButton"))
            {
                if (sender is ButtonBasicText)
                {
                    ActiveMoreDetailPopup();
                }
            }
            else if (componentName.Equals("continueButton"))
            {
                if (sender is ButtonBasicText)
                {
                    SendAgreementsOrOpenPoliciesPopup();
                }
            }
            else if (componentName.Equals("closeAppButton"))
            {
                if (sender is ButtonBasicText)
                {
                    // Requests app exit with PrivacyNotice as the requester.
                    ExitManager.GetInstance().RequestExit(ExitRequester.PrivacyNotice);
                }
            }
        }

        /// <summary>
        /// Handles keys on every wired control. Only key-down is processed; other states return
        /// false, so they are not consumed. Arrow, Return and Back keys go to helpers that each
        /// return true, and any other key also returns true, so it is consumed with no action.
        /// </summary>
        private bool OnButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            Logger.Start();
            if (!(sender is Component component))
            {
                Logger.Fatal("cast failed.");
                return false;
            }

            if (e.Key.State != Key.StateType.Down)
            {
                Logger.Info("Dismiss event exclude StateType.Down");
                return false;
            }

            string componentName = component.Name;
            string keyName = e.Key.KeyPressedName;
            Logger.Info($"Button key event is emitted from {componentName}. (Key : {e.Key.KeyPressedName})");

            switch (keyName)
            {
                case ("Up"):
                    return ProcessUpKey(componentName);
                case ("Down"):
                    return ProcessDownKey(componentName);
                case ("Left"):
                    return ProcessLeftKey(componentName);
                case ("Right"):
                    return ProcessRightKey(componentName);
                case ("Return"):
                    return ProcessReturnKey(componentName);
                case ("XF86Back"):
                    return ProcessBackKey();
            }

            return true;
        }

        /// <summary>
        /// Back on any control opens the exit popup over the current focus and consumes the key;
        /// the guide itself stays as it is.
        /// </summary>
        private bool ProcessBackKey()
        {
            var exitPopup = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
            exitPopup.Activate();
            return true;
        }

        /// <summary>
        /// Moves focus between the agreement rows and the button row. From continue or close, focus
        /// jumps to the checkbox if it exists, else to the PN details button, else it stays. From
        /// the optional details button it moves up only when a PN details button exists. On the PN
        /// details button and the checkbox, focus stays where it is.
        /// </summary>
        private bool ProcessUpKey(string componentName)
        {
            Logger.Start();
            if (componentName.Equals("optionalMoreDetailButton"))
            {
                if (pnMoreDetailButton != null)
                {
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Up);
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(optionalMoreDetailButton);
                }
            }
            else if (componentName.Equals("pnMoreDetailButton"))
            {
                FocusManager.Instance.SetCurrentFocusView(pnMoreDetailButton);
            }
            else if (componentName.Equals("continueButton"))
            {
                if (calmTechCheckbox != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(calmTechCheckbox);
                }
                else if (pnMoreDetailButton != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(pnMoreDetailButton);
                }
            }
            else if (componentName.Equals("closeAppButton"))
            {
                if (calmTechCheckbox != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(calmTechCheckbox);
                }
                else if (pnMoreDetailButton != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(pnMoreDetailButton);
                }
            }
            else
            {
                Logger.Error($"componentName({componentName}) is not supported yet.");
            }

            return true;
        }

        /// <summary>
        /// Down moves through the focus manager only from the agreement-row controls; on continue
        /// or close the key is consumed and focus stays.
        /// </summary>
        private bool ProcessDownKey(string componentName)
        {
            Logger.Start();
            if (componentName.Equals("optionalMoreDetailButton") || componentName.Equals("pnMoreDetailButton")
                || componentName.Equals("calmTechCheckbox"))
            {
                FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
            }
            else
            {
                Logger.Error($"componentName({componentName}) is not supported yet.");
            }

            return true;
        }

        /// <summary>
        /// Left moves only from the optional details button and the close-app button; on other
        /// controls the key is consumed with no move.
        /// </summary>
        private bool ProcessLeftKey(string componentName)
        {
            Logger.Start();
            if (componentName.Equals("optionalMoreDetailButton"))
            {
                FocusManager.Instance.MoveFocus(View.FocusDirection.Left);
            }
            else if (componentName.Equals("closeAppButton"))
            {
                FocusManager.Instance.MoveFocus(View.FocusDirection.Left);
            }
            else
            {
                Logger.Error($"componentName({componentName}) is not supported yet.");
            }

            return true;
        }

        /// <summary>
        /// Right from continue moves only when the close-app button exists; from the checkbox it
        /// moves right within the row; on any other control it is consumed with no move.
        /// </summary>
        private bool ProcessRightKey(string componentName)
        {
            Logger.Start();
            if (componentName.Equals("continueButton"))
            {
                if (closeAppButton != null)
                {
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Right);
                }
            }
            else if (componentName.Equals("calmTechCheckbox"))
            {
                FocusManager.Instance.MoveFocus(View.FocusDirection.Right);
            }
            else
            {
                Logger.Error($"componentName({componentName}) is not supported yet.");
            }

            return true;
        }

        /// <summary>
        /// Return triggers the same action as executing each control, except that close app calls
        /// Deactivate first and then requests exit.
        /// </summary>
        private bool ProcessReturnKey(string componentName)
        {
            Logger.Start();
            if (componentName.Equals("calmTechCheckbox"))
            {
                SetCamlTechCheckbox();
            }
            else if (componentName.Equals("optionalMoreDetailButton"))
            {
                ActiveCalmTechMoreDetailPopup();
            }
            else if (componentName.Equals("pnMoreDetailButton"))
            {
                ActiveMoreDetailPopup();
            }
            else if (componentName.Equals("continueButton"))
            {
                SendAgreementsOrOpenPoliciesPopup();
            }
            else if (componentName.Equals("closeAppButton"))
            {
                Deactivate();
                ExitManager.GetInstance().RequestExit(ExitRequester.PrivacyNotice);
            }
            else
            {
                Logger.Error($"componentName({componentName}) is not supported yet.");
            }

            return true;
        }

        /// <summary>
        /// Opens the privacy-notice details popup with the URL of the first PrivacyNoticeConsult
        /// entry; if no such entry exists, it logs and does nothing.
        /// </summary>
        private void ActiveMoreDetailPopup()
        {
            Logger.Start();
            // FindIndex returns -1 when no entry has that type, which the check below handles.
            int urlIndex = availablePPUrls.FindIndex(tuple => tuple.Type.Equals(PPType.PrivacyNoticeConsult));
            if (urlIndex == -1)
            {
                Logger.Fatal("There is no url for PrivacyNotice.");
                return;
            }

            string url = availablePPUrls[urlIndex].PPUrl;
            Logger.Info("url : " + url);
            var stPNMoreDetailPopup = new PNMoreDetailPopup(FocusManager.Instance.GetCurrentFocusView(), Resources.PC_ST_OPT_PRIVACY_NOTICE, url);
            stPNMoreDetailPopup.Activate();
        }

        /// <summary>
        /// Opens the consent details popup over the current focus view; the Execute handler creates
        /// the same popup directly for the optional details button.
        /// </summary>
        private void ActiveCalmTechMoreDetailPopup()
        {
            Logger.Start();
            var stPNMoreDetailPopup = new CalmTechMoreDetailPopup(FocusManager.Instance.GetCurrentFocusView());
            stPNMoreDetailPopup.Activate();
        }
    }
}
