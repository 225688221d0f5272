/*
 * Builds a membership-management screen on a template layout. The constructor runs Initialize,
 * which fills the neck area with a title and subtitle, the body with an image, the skin area with
 * a boxed column of three description lines, and the buttons area with a two-button Option. It
 * then updates the template and attaches the common event handlers. When the view gains focus,
 * focus moves to the option, and a spoken summary of every text plus the focused button is played.
 * Selecting a button either switches to the survey view or destroys this view, then sends a KPI
 * log with the button's KPI name.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using NuiView = Tizen.NUI.BaseComponents.View;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ManageMembershipView : TemplateViewBase
    {
        private TextBox titleText;
        private TextBox subTitle;
        private ImageBox imageBox;
        private TextBox description1;
        private TextBox description2;
        private TextBox description3;
        private Option option;
        protected override string TemplateType { get { return "TType1"; } }

        /// <summary>
        /// All child controls are built once here, right after base construction; nothing rebuilds
        /// them later.
        /// </summary>
        public ManageMembershipView(ManageMembershipViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            Initialize();
        }

        public override void Dispose()
        {
            // A second Dispose call only logs and returns, so fields are not released twice and
            // base.Dispose runs once.
            if (Disposed == true)
            {
                ArtLog.E("Already disposed");
                return;
            }

            ArtLog.I($"{viewInfo.Type} dispose");
            // Handlers are detached before any control is released, mirroring
            // AddCommonEventHandler, which Initialize calls last.
            RemoveCommonEventHandler();
            // Each field is passed by reference, so the helper acts on the field itself rather
            // than a copy of the reference.
            UIUtil.DisposeAndErase(ref titleText);
            UIUtil.DisposeAndErase(ref subTitle);
            UIUtil.DisposeAndErase(ref imageBox);
            UIUtil.DisposeAndErase(ref description1);
            UIUtil.DisposeAndErase(ref description2);
            UIUtil.DisposeAndErase(ref description3);
            UIUtil.DisposeAndErase(ref option);
            base.Dispose();
        }

        protected override void TemplateFocusGained(object sender, EventArgs args)
        {
            ArtLog.I("ManageMembershipView focus gained");
            // PlayFirstEnteredTTS reads option.FocusButtonIndex, so the focused button it
            // announces depends on this call happening first.
            FocusControl.Instance.SetCurrentFocusView(option);

            // --- Playing tts after focus update
            PlayFirstEnteredTTS();
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Every appearance of this view reports DetailInfo, because this override never
            // returns false.
            appUIStatus = AppUIStatus.DetailInfo;
            return true; // return false if appUIStatus should not changed when view appear
        }

        private void Initialize()
        {
            // Areas are filled first, then Template.Update runs once after all items are added;
            // the handler hookup comes last.
            CreateTitle();
            CreateImageArea();
            CreateTextArea();
            CreateOption();
            Template.Update();
            AddCommonEventHandler();
        }

        private void CreateOption()
        {
            // Both buttons share one handler, which tells them apart by Action and logs KPIName.
            List<OptionButton> optionButtons = new List<OptionButton>
            {
                new OptionButton
                {
                    DisplayName = ArtAppTextResources.Resources.COM_TV_SID_FRAMETV_CANCEL_MEMBERSHIP,
                    Action = OptionAction.CancelMembershipContinue,
                    KPIName = "cancelmembership",
                    SelectHandler = this.OnOptionButtonSelected
                },
                new OptionButton
                {
                    DisplayName = ArtAppTextResources.Resources.COM_SID_CLOSE,
                    Action = OptionAction.CancelMembershipClose,
                    KPIName = "close",
                    SelectHandler = this.OnOptionButtonSelected
                }
            };

            option = new Option(optionButtons, new OptionButtonInfo(OptionButtonType.Text2), 0);

            Layout buttonGroup = option.GetButtonLayout();
            // Centering is applied only when the option exposes a button layout; otherwise the
            // default alignment stays.
            if (buttonGroup != null)
            {
                buttonGroup.LayoutParam.Align = Aligns.Center;
            }
            Template.AddItem(ButtonsName, option);
        }

        private void CreateTitle()
        {
            // This neck area has weight 25 and the image area gets 34, setting their relative
            // share of the template.
            Layout textArea = Template.GetAreaLayout(NeckName);
            textArea.LayoutParam.Align = Aligns.Center;
            textArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Expand;
            textArea.LayoutParam.Weight = 25;
            textArea.LayoutParam.Padding.Top = 11;

            // The single-line title may grow from 119 to 189 units wide at a fixed height of 18,
            // and long text ends in an ellipsis.
            titleText = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Title1",
                MaximumUnitSize = new UnitSize(189, 18),
                MinimumUnitSize = new UnitSize(119, 18),
                UnitSizeHeight = 18,
                Text = ArtAppTextResources.Resources.TV_SID_FRAME_CAAUG_MANAGE_MEMBERSHIP,
                PointSize = Constant.T60,
                TextColor = ColorChipTable.Instance.GetColor("CC_Basic1100"),
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = TextLayout.Overflows.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            Template.AddItem(NeckName, titleText);

            // The multi-line subtitle is 35 units tall and top-aligned, so its text starts
            // directly under the title.
            subTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "SubTitle1",
                Text = ArtAppTextResources.Resources.TV_SID_FRAME_SEE_BENFITS_GEET_MEMBERSHIP_MSG,
                MaximumUnitSize = new UnitSize(189, 35),
                MinimumUnitSize = new UnitSize(119, 35),
                UnitSizeHeight = 35,
                PointSize = Constant.T32,
                TextColor = ColorChipTable.Instance.GetColor("CC_Basic180"),
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = TextLayout.Overflows.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Top
            };
            Template.AddItem(NeckName, subTitle);
        }

        private void CreateImageArea()
        {
            Layout imgArea = Template.GetAreaLayout("BodySkinArea");
            imgArea.LayoutParam.Weight = 34;
            Layout body = Template.GetAreaLayout(BodyName);
            // The body is narrowed to 109 units and pushed right; the 89×55 image sits inside it.
            body.UnitSizeWidth = 109;
            body.LayoutParam.Align = Aligns.Right;
            body.LayoutParam.Padding.Bottom = 7;

            imageBox = new ImageBox
            {
                Name = "Image",
                UnitSize = new UnitSize(89, 55),
                ResourceUrl = UIUtil.GetResourcePath("art/lifestyle_manage_membership.webp")
            };
            Template.AddItem(BodyName, imageBox);
        }

        private void CreateTextArea()
        {
            Layout textArea = Template.GetAreaLayout(SkinName);
            textArea.LayoutParam.Align = Aligns.Bottom;
            textArea.LayoutParam.Padding.Top = 6;

            // This box matches the image's 89×55 size. Its stacked heights are 15+10+15 = 40, plus
            // two 3-unit gaps = 46, plus 6 top padding = 52 of the 55 units.
            Layout areaContainer = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(89, 55)
            };
            areaContainer.LayoutParam.Align = Aligns.Top;
            areaContainer.LayoutParam.Padding.Top = 6;
            areaContainer.LayoutParam.Padding.Left = areaContainer.LayoutParam.Padding.Right = 10;
            areaContainer.LayoutParam.ItemGap = 3;
            areaContainer.ThemeBackgroundColorChip = "CC_Basic105";

            // The three descriptions share font, color and start alignment; only the second is
            // shorter, at 10 units.
            description1 = new TextBox("C_TextBoxMultiLine_01")
            {
                PointSize = Constant.T24,
                UnitSize = new UnitSize(79, 15),
                Text = ArtAppTextResources.Resources.TV_SID_FRAME_UNLIMITED_ACCESS_EXCEPTIONAL_RANGE,
                TextColor = ColorChipTable.Instance.GetColor("CC_Basic180"),
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = TextLayout.Overflows.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            areaContainer.Add(description1);

            description2 = new TextBox("C_TextBoxMultiLine_01")
            {
                PointSize = Constant.T24,
                UnitSize = new UnitSize(79, 10),
                Text = ArtAppTextResources.Resources.TV_SID_FRAME_A_WIDE_ARRAY_OF_ART_AVAILABLE_FOR_INSTANT_DOWNLOAD,
                TextColor = ColorChipTable.Instance.GetColor("CC_Basic180"),
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = TextLayout.Overflows.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            areaContainer.Add(description2);

            description3 = new TextBox("C_TextBoxMultiLine_01")
            {
                PointSize = Constant.T24,
                UnitSize = new UnitSize(79, 15),
                Text = ArtAppTextResources.Resources.TV_SID_FRAME_BUILD_YOUR_ART_COLLECTION_AND_CUSTOMIZE_THE_ART_DISPLAY,
                TextColor = ColorChipTable.Instance.GetColor("CC_Basic180"),
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = TextLayout.Overflows.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            areaContainer.Add(description3);
            // Only the container is added to the template. The descriptions live inside it but are
            // still released through their own fields in Dispose.
            Template.AddItem(SkinName, areaContainer);
        }

        protected override bool TemplateKeyEventHandler(object source, NuiView.KeyEventArgs e)
        {
            // Key-up and other non-down states return false, leaving the event unconsumed here.
            if (e.Key.State != Tizen.NUI.Key.StateType.Down)
            {
                return false;
            }

            // A hidden root layout ignores keys. If GetRootLayout returns null, the ?. gives null,
            // null == false is false, and handling continues to the base.
            if (GetRootLayout()?.Visibility == false)
            {
                return false;
            }

            ArtLog.I($"[{viewInfo.Type}] key pressed : {e.Key.KeyPressedName}");

            return base.TemplateKeyEventHandler(source, e);
        }

        private void OnOptionButtonSelected(Component obj, OptionButton button, int index)
        {
            // Every member is read through ?., so a null button logs empty values instead of
            // throwing.
            ArtLog.E($"button selected index : {index}, DisplayText:{button?.DisplayName}, OptionType:{button?.Action}, KPIName:{button?.KPIName}, ExtraData:{button?.ExtraData}");

            // The switch is skipped when button is null; actions other than the two cases fall
            // through with no navigation.
            if (button?.Action != null)
            {
                switch (button.Action)
                {
                    case OptionAction.CancelMembershipContinue:
                        // Continue replaces this view with a survey view built with the Survey
                        // type and no extra data.
                        RequestSwitchView(new SurveyViewInfo(ViewTypes.Survey, null, null, null));
                        break;
                    case OptionAction.CancelMembershipClose:
                        RequestDestroyView(true);
                        break;
                }
            }

            // The KPI log goes out after the navigation request. Both buttons set a KPIName, so
            // any selection of either one sends it.
            if (button?.KPIName != null)
            {
                KPILog.Instance.EV018_MANAGE_MEMBERSHIP.SelectedButton = button?.KPIName;
                KPILog.Instance.EV018_MANAGE_MEMBERSHIP.SendKPILog(KPIServiceType.Init);
            }
        }

        private void PlayFirstEnteredTTS()
        {
            // Speech text is title, subtitle and the three descriptions, each followed by ", ",
            // then the focused button's name and a trailing button label. With focus index 0 it
            // ends with the cancel-membership label.
            string ttsDescription = string.Empty;
            ttsDescription += titleText.Text + ", ";
            ttsDescription += subTitle.Text + ", ";
            ttsDescription += description1.Text + ", ";
            ttsDescription += description2.Text + ", ";
            ttsDescription += description3.Text + ", ";

            if (option != null)
            {
                // With two buttons, indexes 0 and 1 pass; an index of 2 or more logs the error and
                // speaks only the screen texts.
                if (option.ListButtons.Count > option.FocusButtonIndex)
                {
                    ttsDescription += option.ListButtons[option.FocusButtonIndex].DisplayName + ", ";
                    ttsDescription += ArtAppTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
                }
                else
                {
                    ArtLog.E("wrong index : " + option.FocusButtonIndex + " (list size is " + option.ListButtons.Count + " )");
                }
            }
            else
            {
                ArtLog.E("option is null");
            }

            // Playback happens even when the option part was skipped, so the screen texts are
            // always announced.
            TTSControl.Instance.Play(ttsDescription, false);
        }
    }
}
