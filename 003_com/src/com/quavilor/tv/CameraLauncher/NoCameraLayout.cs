/*
 * Builds a "no camera" panel for the camera launcher: a title and subtitle, a row with a USB
 * connect button and an optional mobile connect button, and a small experience icon button pinned
 * to the panel's top corner. The constructor builds the view tree parent-first, because each
 * Create step adds its views to a container made by an earlier step, and then RefreshLayout
 * applies orientation-specific sizes. RefreshLayout runs again on every window resize. Key
 * handlers move focus between the connect buttons and the experience button, using lastFocus to
 * return to whichever connect button was left. Return keys and pointer Execute events launch a
 * connection guide or raise mediator events. AddListener and DestoryView pair up subscriptions,
 * and DestoryView tears the tree down children-first.
 */
using System;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Component;

namespace com.quavilor.tv.CameraLauncher
{
    /// <summary>
    /// The whole view tree hangs under the public layoutH_1_1; the code here never adds it to this
    /// component itself.
    /// </summary>
    internal class NoCameraLayout : Component
    {
        /// <summary>
        /// Root horizontal layout with 7-unit left and right padding. Its height is set at
        /// creation; its width is set only by RefreshLayout, depending on orientation.
        /// </summary>
        public Layout layoutH_1_1; //[Width:240,Height:77]

        /// <summary>
        /// Holds the text-and-button column as a child, plus layoutH_1_1_2_2 joined with Attach.
        /// Its width is 225 in landscape and the 119 minimum in portrait.
        /// </summary>
        public Layout layoutH_1_1_2; //[Width:225,Height:77]

        /// <summary>
        /// Vertical column: the title/subtitle block first, then the button row, with 11 units of
        /// left padding.
        /// </summary>
        public Layout layoutV_1_1_2_1; //[Width:178,Height:77]

        /// <summary>
        /// Title/subtitle block. Its height uses natural size, so the two text boxes and the 2-unit
        /// gap decide it within the sizes RefreshLayout sets.
        /// </summary>
        private Layout layoutV_1_1_2_1_1; //[Width:167,Height:24]

        private TextBox textTitle; //[Width:167,Height:10]

        private TextBox textSubTitle; //[Width:167,Height:12]

        /// <summary>
        /// Button row. Its width is always 45 + 1 + 45 = 91, even when the mobile button is not
        /// created.
        /// </summary>
        private Layout layoutH_1_1_2_1_2; //[Width:91,Height:9]

        /// <summary>
        /// Always created, so it is the default target for FocusOnFirstButton and the initial value
        /// of lastFocus.
        /// </summary>
        private ButtonBasicText buttonConnectUsb; //[Width:45,Height:9]

        /// <summary>
        /// Created only when Utils.IsMobileSupport() is true; otherwise it stays null, which
        /// DestoryView checks for.
        /// </summary>
        private ButtonBasicText buttonConnectMobile; //[Width:45,Height:9]

        /// <summary>
        /// A plain Component rather than a Layout, so its child button is placed by explicit unit
        /// positions inside a 47x77 box.
        /// </summary>
        public Component layoutH_1_1_2_2; //[Width:47,Height:77]

        private ButtonBasicIcon buttonExperience; //[Width:9,Height:9]

        // CRDG system layout -  layoutH_1_1_W
        private const int layoutH_1_1_W = 240;
        // CRDG system layout - layoutH_1_1_H
        private const int layoutH_1_1_H = 77;
        // CRDG system layout - layoutH_1_1_PandingL
        private const int layoutH_1_1_PandingL = 7;
        // CRDG system layout - layoutH_1_1_PandingR
        private const int layoutH_1_1_PandingR = 7;

        // CRDG system layout - layoutH_1_1_2_W
        private const int layoutH_1_1_2_W = 225;
        // CRDG system layout - layoutH_1_1_2_H
        private const int layoutH_1_1_2_H = 77;
        // CRDG system layout - layoutH_1_1_2_MaxW
        private const int layoutH_1_1_2_MaxW = 225;
        // CRDG system layout - layoutH_1_1_2_MinW
        private const int layoutH_1_1_2_MinW = 119;
        // CRDG system layout - layoutH_1_1_2_MaxH
        private const int layoutH_1_1_2_MaxH = 77;
        // CRDG system layout - layoutH_1_1_2_MinH
        private const int layoutH_1_1_2_MinH = 77;

        /// <summary>
        /// Sizes for the text/button column and the title block nested inside it.
        /// </summary>
        private const int layoutV_1_1_2_1_W = 178;
        private const int layoutV_1_1_2_1_H = 77;
        private const int layoutV_1_1_2_1_PandingL = 11;
        private const int layoutV_1_1_2_1_ItemGap = 3;

        private const int layoutV_1_1_2_1_1_W = 167;
        private const int layoutV_1_1_2_1_1_H = 24;
        private const int layoutV_1_1_2_1_1_ItemGap = 2;
        private const int layoutV_1_1_2_1_1_MaxW = 167;
        private const int layoutV_1_1_2_1_1_MaxH = 34;
        private const int layoutV_1_1_2_1_1_MinW = 111;
        private const int layoutV_1_1_2_1_1_MinH = 22;

        /// <summary>
        /// The title's height range is 10–20 in landscape and 20–40 in portrait; RefreshLayout
        /// swaps between the two pairs.
        /// </summary>
        private const int textTitleH = 10;
        private const int textTitle_MaxW = 167;
        private const int textTitle_MinW = 111;
        private const int textTitle_MaxH_LandScape = 20;
        private const int textTitle_MinH_LandScape = 10;
        private const int textTitle_MaxH_Portrait = 40;
        private const int textTitle_MinH_Portrait = 20;

        /// <summary>
        /// The subtitle's 12–24 height range is the same in both orientations; RefreshLayout never
        /// changes it.
        /// </summary>
        private const int textSubTitleH = 12;
        private const int textSubTitle_MaxW = 167;
        private const int textSubTitle_MinW = 111;
        private const int textSubTitle_MaxH = 24;
        private const int textSubTitle_MinH = 12;

        /// <summary>
        /// This height is used both for the row and for each connect button's height.
        /// </summary>
        private const int layoutH_1_1_2_1_2_H = 9;
        private const int layoutH_1_1_2_1_2_ItemGap = 1;

        private const int buttonConnectUsbW = 45;

        private const int buttonConnectMobileW = 45;

        /// <summary>
        /// Size of the corner box that carries the experience button.
        /// </summary>
        private const int layoutH_1_1_2_2_W = 47;
        private const int layoutH_1_1_2_2_H = 77;
        private const int layoutF_1_1_2_2_PandingT = 7;
        private const int layoutF_1_1_2_2_PandingR = 3;

        /// <summary>
        /// Built in Createlayout_1_1_2_2 and released in DestoryView.
        /// </summary>
        private Tooltip buttonExperienceTooltip = null;
        /// <summary>
        /// The connect button that Down on the experience button returns to. It starts as the USB
        /// button and is updated whenever Up is pressed on a connect button.
        /// </summary>
        private View lastFocus = null;
        /// <summary>
        /// Kept in step by the experience button's FocusGained and FocusLost handlers, so other
        /// code can ask whether that button holds focus.
        /// </summary>
        public bool IsbuttonExperienceFocused { get; private set; } = false;

        /// <summary>
        /// The Create calls must stay in this order. For example, Createlayout_1_1_2 adds to
        /// layoutH_1_1, and Createlayout_1_1_2_1_2 touches textTitle, so moving either earlier
        /// would dereference a null field.
        /// </summary>
        public NoCameraLayout()
        {
            Window.Instance.Resized += WindowChanged;
            Log.Info(Constants.LOG_TAG, $"NoCameraLayout. Create - {GetHashCode()}");
            Createlayout_1_1();

            Createlayout_1_1_2();

            Createlayout_1_1_2_1();

            Createlayout_1_1_2_1_1();

            Createlayout_1_1_2_1_2();

            Createlayout_1_1_2_2();

            // Overrides the construction-time sizes with the ones for the current orientation.
            RefreshLayout();
        }

        /// <summary>
        /// Kept separate from the constructor, so the SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE event
        /// reaches this instance only after this call. DestoryView removes the same handler.
        /// </summary>
        public void AddListener()
        {
            EventMediator.On("SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE", OnSetFocusOnFTEButton);
        }
        ~NoCameraLayout()
        {
        }

        /// <summary>
        /// Any window resize re-runs the orientation sizing, since Utils.orientation is read again
        /// on each call.
        /// </summary>
        private void WindowChanged(object o, Window.ResizedEventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Targets the USB button because it exists whether or not mobile support is present.
        /// </summary>
        public void FocusOnFirstButton()
        {
            FocusManager.Instance.SetCurrentFocusView(buttonConnectUsb);
        }

        /// <summary>
        /// Only the root, its main row, the text block and the title's size limits change with
        /// orientation. Example: in portrait the text block becomes 111 wide (its minimum) and 40
        /// high, matching the title's portrait maximum.
        /// </summary>
        private void RefreshLayout()
        {
            Log.Info(Constants.LOG_TAG, $"refresh layout");
            // Any orientation other than Horizontal takes the portrait branch.
            if (Utils.orientation == Utils.TvOrientation.Horizontal)
            {
                layoutH_1_1.UnitSizeWidth = layoutH_1_1_W;
                layoutH_1_1.UnitSizeHeight = layoutH_1_1_H;

                layoutH_1_1_2.UnitSizeWidth = layoutH_1_1_2_W;
                layoutH_1_1_2.UnitSizeHeight = layoutH_1_1_2_H;

                layoutV_1_1_2_1_1.UnitSizeWidth = layoutV_1_1_2_1_1_W;
                layoutV_1_1_2_1_1.UnitSizeHeight = layoutV_1_1_2_1_1_H;

                textTitle.MaximumUnitSize = new UnitSize(textTitle_MaxW, textTitle_MaxH_LandScape);
                textTitle.MinimumUnitSize = new UnitSize(textTitle_MinW, textTitle_MinH_LandScape);

            }
            else
            {
                // Portrait uses fixed literal sizes for the root and the main row; the row's width
                // falls back to its 119 minimum.
                layoutH_1_1.UnitSizeWidth = 135;
                layoutH_1_1.UnitSizeHeight = 125;

                layoutH_1_1_2.UnitSizeWidth = layoutH_1_1_2_MinW;
                layoutH_1_1_2.UnitSizeHeight = 125;

                layoutV_1_1_2_1_1.UnitSizeWidth = layoutV_1_1_2_1_1_MinW;
                layoutV_1_1_2_1_1.UnitSizeHeight = textTitle_MaxH_Portrait;

                textTitle.MaximumUnitSize = new UnitSize(textTitle_MaxW, textTitle_MaxH_Portrait);
                textTitle.MinimumUnitSize = new UnitSize(textTitle_MinW, textTitle_MinH_Portrait);
            }
        }
        /// <summary>
        /// Free resize policies on both axes, so the UnitSize values set here and in RefreshLayout
        /// decide the root's size.
        /// </summary>
        private void Createlayout_1_1()
        {
            layoutH_1_1 = new Layout(LayoutTypes.Horizontal)
            {
                Name = "noCamera_" + "layoutH_1_1",
                UnitSizeHeight = layoutH_1_1_H

            };

            layoutH_1_1.LayoutParam.Padding.Left = layoutH_1_1_PandingL;
            layoutH_1_1.LayoutParam.Padding.Right = layoutH_1_1_PandingR;
            layoutH_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Free;
            layoutH_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Free;
            layoutH_1_1.LayoutParam.Align = Aligns.Center;
        }

        private void Createlayout_1_1_2()
        {

            // The initial 225x77 size is the landscape size; RefreshLayout replaces it in
            // portrait.
            layoutH_1_1_2 = new Layout(LayoutTypes.Horizontal)
            {
                Name = "noCamera_" + "layoutH_1_1_2",
                UnitSizeWidth = layoutH_1_1_2_W,
                UnitSizeHeight = layoutH_1_1_2_H
            };

            layoutH_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Free;
            layoutH_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Free;
            layoutH_1_1_2.LayoutParam.Align = Aligns.VerticalCenter;
            layoutH_1_1_2.LayoutParam.Rearrange = RearrangeRules.FirstOrder;

            layoutH_1_1.Add(layoutH_1_1_2);
        }

        private void Createlayout_1_1_2_1()
        {

            // Fixed at 178x77 in every orientation, since RefreshLayout never touches it.
            layoutV_1_1_2_1 = new Layout(LayoutTypes.Vertical)
            {
                Name = "noCamera_" + "layoutV_1_1_2_1",
                UnitSizeWidth = layoutV_1_1_2_1_W,
                UnitSizeHeight = layoutV_1_1_2_1_H
            };

            layoutV_1_1_2_1.LayoutParam.Align = Aligns.VerticalCenter;
            layoutV_1_1_2_1.LayoutParam.Padding.Left = layoutV_1_1_2_1_PandingL;

            layoutH_1_1_2.Add(layoutV_1_1_2_1);
        }

        private void Createlayout_1_1_2_1_1()
        {

            layoutV_1_1_2_1_1 = new Layout(LayoutTypes.Vertical)
            {
                Name = "noCamera_" + "layoutV_1_1_2_1_1",
                UnitSizeWidth = layoutV_1_1_2_1_1_W,
                UnitSizeHeight = layoutV_1_1_2_1_1_H,
            };

            // Height follows content, so the block grows with title and subtitle text up to their
            // maximum heights.
            layoutV_1_1_2_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            layoutV_1_1_2_1_1.LayoutParam.Align = Aligns.VerticalCenter;
            layoutV_1_1_2_1_1.LayoutParam.ItemGap = layoutV_1_1_2_1_1_ItemGap;
            layoutV_1_1_2_1.Add(layoutV_1_1_2_1_1);

            // Title text comes from Utils and is set once here; it is not refreshed on resize.
            textTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "noCamera_" + "textTitle",
                UnitSizeHeight = textTitleH,
                PointSize = Constant.T56,
                ThemeTextColorChip = Const.CC_Basic1100,
                TextWeight = Constants.TEXT_FONTFAMILY_ONE700,
                OverflowOption = TextBox.MarqueeOption.None,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            // Title width follows the 167-unit parent block, within its 111–167 width limits.
            textTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseParentSize;
            textTitle.MaximumUnitSize = new UnitSize(textTitle_MaxW, textTitle_MaxH_LandScape);
            textTitle.MinimumUnitSize = new UnitSize(textTitle_MinW, textTitle_MinH_LandScape);
            textTitle.Text = Utils.GetNoCameraTitleByTVName();
            layoutV_1_1_2_1_1.Add(textTitle);

            // The subtitle is smaller and top-aligned, with a 12–24 height range that stays the
            // same in both orientations.
            textSubTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "noCamera_" + "textSubTitle",
                UnitSizeHeight = textSubTitleH,
                PointSize = Constant.T28,
                ThemeTextColorChip = Const.CC_Basic180,
                TextWeight = Constants.TEXT_FONTFAMILY_ONE400,
                OverflowOption = TextBox.MarqueeOption.None,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            textSubTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseParentSize;
            textSubTitle.MaximumUnitSize = new UnitSize(textSubTitle_MaxW, textSubTitle_MaxH);
            textSubTitle.MinimumUnitSize = new UnitSize(textSubTitle_MinW, textSubTitle_MinH);
            textSubTitle.Text = Utils.GetNoCameraSubTitleByTVName();
            layoutV_1_1_2_1_1.Add(textSubTitle);
        }

        private void Createlayout_1_1_2_1_2()
        {
            layoutH_1_1_2_1_2 = new Layout(LayoutTypes.Horizontal)
            {
                Name = "noCamera_" + "layoutH_1_1_2_1_2",
                UnitSizeHeight = layoutH_1_1_2_1_2_H,
                UnitSizeWidth = buttonConnectUsbW + layoutH_1_1_2_1_2_ItemGap + buttonConnectMobileW,
            };

            textTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Free;
            layoutH_1_1_2_1_2.LayoutParam.Align = Aligns.VerticalCenter;
            layoutH_1_1_2_1_2.LayoutParam.ItemGap = layoutH_1_1_2_1_2_ItemGap;
            layoutH_1_1_2_1_2.LayoutParam.Rearrange = RearrangeRules.FirstOrder;
            layoutV_1_1_2_1.Add(layoutH_1_1_2_1_2);

            buttonConnectUsb = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Name = "noCamera_" + "buttonConnectUsb",
                UnitSize = new UnitSize(buttonConnectUsbW, layoutH_1_1_2_1_2_H),
                Text = CameraLauncherTextResource.res.Resources.TV_SID_CONNECTION_CASEP_USB_CAMERA,
                HeightResizePolicy = ResizePolicyType.Fixed,
                WidthResizePolicy = ResizePolicyType.Fixed,
                Focusable = true,
                ThemeBackgroundColorPreset = Const.CP_Plane110,
            };
            // Remote keys go through KeyEvent, while the Execute handler serves mouse and touch,
            // as its log text says. Both paths launch the "usb" guide.
            buttonConnectUsb.KeyEvent += ConnectUsb_KeyEvent;
            buttonConnectUsb.FocusGained += ConnectUsbFocusGained;
            buttonConnectUsb.Execute += OnButtonConnectUsbExecute;
            buttonConnectUsb.PointingBehavior = PointingBehaviorMode.Default;
            layoutH_1_1_2_1_2.Add(buttonConnectUsb);
            // Down on the experience button lands here until an Up press on a connect button
            // changes it.
            lastFocus = buttonConnectUsb;
            // The mobile button is only built when mobile support is reported; the Left-key
            // handler on the experience button repeats this check.
            if (Utils.IsMobileSupport())
            {
                buttonConnectMobile = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    Name = "noCamera_" + "buttonConnectMobile",
                    UnitSize = new UnitSize(buttonConnectMobileW, layoutH_1_1_2_1_2_H),
                    Text = CameraLauncherTextResource.res.Resources.TV_SID_CE_CBJUL_BTN_MOBILE_CAMERA,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    Focusable = true,
                    ThemeBackgroundColorPreset = Const.CP_Plane110,
                };
                buttonConnectMobile.KeyEvent += ConnectMobileKeyEvent;
                buttonConnectMobile.FocusGained += ConnectMobileFocusGained;
                buttonConnectMobile.Execute += OnButtonConnectMobileExecute;
                buttonConnectMobile.PointingBehavior = PointingBehaviorMode.Default;
                layoutH_1_1_2_1_2.Add(buttonConnectMobile);
            }
        }
        private void Createlayout_1_1_2_2()
        {

            // Anchored by its top-right corner to the parent's top-right corner, so it sits at the
            // right edge of the main row in left-to-right layouts.
            layoutH_1_1_2_2 = new Component()
            {
                Name = "noCamera_" + "layoutH_1_1_2_2",
                UnitSizeWidth = layoutH_1_1_2_2_W,
                UnitSizeHeight = layoutH_1_1_2_2_H,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = PivotPoint.TopRight,
                BackgroundColor = Color.Transparent
            };

            // Joined to layoutH_1_1_2 with Attach rather than Add, and placed by
            // ParentOrigin/PivotPoint instead of the row's item flow.
            layoutH_1_1_2.Attach(layoutH_1_1_2_2);

            // Placed at X 35 with width 9 inside the 47-wide box, so its right edge is at 44,
            // leaving a 3-unit margin; the RTL branch mirrors this with X = 3.
            buttonExperience = new ButtonBasicIcon(Const.C_ButtonBasicIcon_01)
            {
                Name = "noCamera_" + "buttonExperience",
                UnitPositionY = 7,
                UnitPositionX = 35,
                UnitSize = new UnitSize(9, 9),
                HeightResizePolicy = ResizePolicyType.Fixed,
                WidthResizePolicy = ResizePolicyType.Fixed,
                Focusable = true,
                IconResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_ic_fte.svg")
            };

            // The overlay colour is applied only if the button exposes an "Icon" element that is
            // an ImageBox; otherwise the icon keeps its theme colour.
            ImageBox experienceIcon = buttonExperience.GetElement("Icon") as ImageBox;
            if (experienceIcon != null)
            {
                experienceIcon.ThemeColor["OverlayColor"].ColorPreset = Const.CP_Info170;
            }

            // The tooltip text formats one resource string with another; the same formatted string
            // is spoken by TTS when the button gains focus.
            buttonExperienceTooltip = new Tooltip(Const.C_TooltipSingleLine_01, string.Format(CameraLauncherTextResource.res.Resources.TV_SD_RNS_MIX_CBNOV_LEARN_FUNCTION_NAME_KR_CE, CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_CAMERA_EXPERIENCE))
            {
                Name = "noCamera_" + "buttonExperienceTooltip"
            };
            // Caps the tooltip at 94 units wide and 10 high, and sets its vertical offset to 2.
            buttonExperienceTooltip.MaximumUnitSize = new UnitSize(94, 10);
            buttonExperienceTooltip.UnitPositionY = 2;
            // In RTL the corner box moves to the top-left and the tooltip arrow flips to the right
            // side, mirroring the LTR placement.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                layoutH_1_1_2_2.ParentOrigin = ParentOrigin.TopLeft;
                layoutH_1_1_2_2.PivotPoint = PivotPoint.TopLeft;
                buttonExperience.UnitPositionX = 3;
                buttonExperience.AttachTooltip(buttonExperienceTooltip, Tooltip.ArrowImagePosition.Right);
            }
            else
            {
                buttonExperience.AttachTooltip(buttonExperienceTooltip, Tooltip.ArrowImagePosition.Left);
            }
            // Unlike the connect buttons, this button also tracks focus loss, to keep
            // IsbuttonExperienceFocused accurate.
            buttonExperience.KeyEvent += ExperienceButtonKeyEvent;
            buttonExperience.FocusGained += ExperienceButtonKeyFocusGained;
            buttonExperience.FocusLost += ExperienceButtonKeyFocusLost;
            buttonExperience.Execute += OnButtonExperienceExecute;
            buttonExperience.PointingBehavior = PointingBehaviorMode.TouchReceive;

            layoutH_1_1_2_2.Add(buttonExperience);

            // Forces an immediate layout pass after the button is placed in its container.
            buttonExperience.UpdateLayout();
        }
        /// <summary>
        /// The focus flag is set every time. The spoken prompt is skipped while IsFirstTimeComeIn
        /// reports a first visit.
        /// </summary>
        private void ExperienceButtonKeyFocusGained(object sender, EventArgs e)
        {
            Log.Info(Constants.LOG_TAG, $"ExperienceButtonKeyFocusGained");
            IsbuttonExperienceFocused = true;
            if (!Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn())
            {
                Singleton<TtsService>.GetInstance().TtsPlay(string.Format(CameraLauncherTextResource.res.Resources.TV_SD_RNS_MIX_CBNOV_LEARN_FUNCTION_NAME_KR_CE, CameraLauncherTextResource.res.Resources.TV_SID_CE_CCOCT_CAMERA_EXPERIENCE) + CameraLauncherTextResource.res.Resources.TV_SID_BUTTON);
            }
        }
        private void ExperienceButtonKeyFocusLost(object sender, EventArgs e)
        {
            Log.Info(Constants.LOG_TAG, $"ExperienceButtonKeyFocusLost");
            IsbuttonExperienceFocused = false;
        }
        /// <summary>
        /// Any key-down first stops the jump timer. Down moves focus to lastFocus and is consumed.
        /// Left in LTR moves to the rightmost connect button and is consumed. Return raises the
        /// experience-page event but still returns false. Key-ups, Left in RTL and other keys are
        /// not consumed.
        /// </summary>
        private bool ExperienceButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Info(Constants.LOG_TAG, $"e.Key.KeyPressedName:{e.Key.KeyPressedName},SystemProperty.Instance.UIDirection: {SystemProperty.Instance.UIDirection}");
            if (e.Key.State == Key.StateType.Down)
            {
                // Fires on every key-down, including keys not handled below, so any interaction
                // cancels the timer that OnSetFocusOnFTEButton may have started.
                EventMediator.Trigger("STOP_TIMER_FOR_JUMP_TO_FTE_PAGE", null);
                if (e.Key.KeyPressedName == "Return")
                {
                    EventMediator.Trigger("SHOW_FIRST_TIME_EXPERIENCE_PAGE", null);
                    Log.Info(Constants.LOG_TAG, $"ExperienceButtonKeyEvent");
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    Log.Info(Constants.LOG_TAG, "lastFocus: " + lastFocus?.Name);
                    FocusManager.Instance.SetCurrentFocusView(lastFocus);
                    return true;
                }
                else if (e.Key.KeyPressedName == "Left")
                {
                    if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
                    {
                        // Goes to the mobile button when it exists, since it sits to the right of
                        // the USB button in the row.
                        if (Utils.IsMobileSupport())
                        {
                            FocusManager.Instance.SetCurrentFocusView(buttonConnectMobile);
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(buttonConnectUsb);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Moves focus to the experience button. Only on a first visit does it also start the timer
        /// for jumping to the experience page; any key-down on that button stops the timer again.
        /// </summary>
        private void OnSetFocusOnFTEButton(object obj)
        {
            FocusManager.Instance.SetCurrentFocusView(buttonExperience);
            if (Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn())
            {
                EventMediator.Trigger("START_TIMER_FOR_JUMP_TO_FTE_PAGE", null);
            }
        }

        /// <summary>
        /// The spoken text is the button label followed by the shared "button" resource string.
        /// </summary>
        private void ConnectMobileFocusGained(object sender, EventArgs e)
        {
            Singleton<TtsService>.GetInstance().TtsPlay(buttonConnectMobile.Text + CameraLauncherTextResource.res.Resources.TV_SID_BUTTON);
        }

        private void ConnectUsbFocusGained(object sender, EventArgs e)
        {
            Singleton<TtsService>.GetInstance().TtsPlay(buttonConnectUsb.Text + CameraLauncherTextResource.res.Resources.TV_SID_BUTTON);
        }

        /// <summary>
        /// Joins title and subtitle with no separator between them.
        /// </summary>
        public string GetTtsString()
        {
            return textTitle.Text + textSubTitle.Text;
        }

        /// <summary>
        /// Return launches the "mobile" guide. Up first records this button in lastFocus, then
        /// moves focus to the experience button. Every path returns false, so the event is never
        /// marked consumed.
        /// </summary>
        private bool ConnectMobileKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.Info(Constants.LOG_TAG, "e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return")
                {
                    Singleton<AppLauncherService>.GetInstance().LaunchConnectionGuide("mobile");
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    lastFocus = buttonConnectMobile;
                    FocusManager.Instance.SetCurrentFocusView(buttonExperience);
                }
            }


            return false;
        }

        /// <summary>
        /// Mirrors ConnectMobileKeyEvent for the USB button and the "usb" guide.
        /// </summary>
        private bool ConnectUsb_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.Info(Constants.LOG_TAG, "e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return")
                {
                    Singleton<AppLauncherService>.GetInstance().LaunchConnectionGuide("usb");
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    lastFocus = buttonConnectUsb;
                    FocusManager.Instance.SetCurrentFocusView(buttonExperience);
                }
            }


            return false;
        }

        /// <summary>
        /// Pointer path to the same "usb" guide that the Return key opens.
        /// </summary>
        private void OnButtonConnectUsbExecute(object sender, ExecuteEventArgs e)
        {
            Log.Info(Constants.LOG_TAG, "Mouse / Touch Excute CB for USB Connection button");

            Singleton<AppLauncherService>.GetInstance().LaunchConnectionGuide("usb");
        }

        private void OnButtonConnectMobileExecute(object sender, ExecuteEventArgs e)
        {
            Log.Info(Constants.LOG_TAG, "Mouse / Touch Excute CB for mobile Connection button");

            Singleton<AppLauncherService>.GetInstance().LaunchConnectionGuide("mobile");
        }

        /// <summary>
        /// Pointer path to the same event that Return raises in ExperienceButtonKeyEvent, though
        /// without stopping the jump timer.
        /// </summary>
        private void OnButtonExperienceExecute(object sender, ExecuteEventArgs e)
        {
            Log.Info(Constants.LOG_TAG, "Mouse / Touch Excute CB for Experience button");

            EventMediator.Trigger("SHOW_FIRST_TIME_EXPERIENCE_PAGE", null);
        }
        /// <summary>
        /// Call once, when the panel is discarded. It removes the mediator handler and resize
        /// subscription, detaches button handlers, then destroys views children-first before their
        /// containers.
        /// </summary>
        public void DestoryView()
        {
            Log.Info(Constants.LOG_TAG ,"DestoryView...");
            EventMediator.Remove("SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE", OnSetFocusOnFTEButton);
            Window.Instance.Resized -= WindowChanged;
            this.buttonExperience.KeyEvent -= ExperienceButtonKeyEvent;
            this.buttonConnectUsb.KeyEvent -= ConnectUsb_KeyEvent;
            this.buttonConnectUsb.Execute -= OnButtonConnectUsbExecute;

            // The mobile button exists only with mobile support, so its handlers are detached only
            // when it was created.
            if (buttonConnectMobile != null)
            {
                this.buttonConnectMobile.KeyEvent -= ConnectMobileKeyEvent;
                this.buttonConnectMobile.Execute -= OnButtonConnectMobileExecute;
            }

            this.buttonExperience.FocusGained -= ExperienceButtonKeyFocusGained;
            this.buttonExperience.FocusLost -= ExperienceButtonKeyFocusLost;
            this.buttonExperience.Execute -= OnButtonExperienceExecute;
            // Cleared before the buttons are destroyed, so no reference to a destroyed button is
            // kept here.
            lastFocus = null;
            // The order is leaf views, then the corner box and button row, then the text views,
            // and finally the layouts up to the root layoutH_1_1.
            Utils.DestroyView(ref this.buttonExperience);
            Utils.DestroyView(ref this.buttonExperienceTooltip);
            Utils.DestroyView(ref this.layoutH_1_1_2_2);
            Utils.DestroyView(ref this.buttonConnectUsb);
            Utils.DestroyView(ref this.buttonConnectMobile);
            Utils.DestroyLayout(ref this.layoutH_1_1_2_1_2);
            Utils.DestroyView(ref this.textTitle);
            Utils.DestroyView(ref this.textSubTitle);
            Utils.DestroyLayout(ref this.layoutV_1_1_2_1_1);
            Utils.DestroyLayout(ref this.layoutV_1_1_2_1);
            Utils.DestroyLayout(ref this.layoutH_1_1_2);
            Utils.DestroyLayout(ref this.layoutH_1_1);
        }
    }
}
