/*
 * Builds a one-button bottom popup that tells the user to edit the map in the mobile app, then
 * speaks all of its visible text. CreatePopupComponent creates the popup with its title and
 * message and calls CreateCustomLayout, which adds an instructions textbox and an icon-and-hint
 * row. Each piece of text is appended to the shared ttsText field before speech starts. Pressing
 * OK stops speech and deactivates the popup, and SetFocus puts focus on that button.
 */
using MimeVex.ExtraService;
using MimeVex.Utility;
using RendaVan.Common;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Settings.Utility;
using SIU = MimeVex.Settings.Utility.SettingsUtil;

namespace MimeVex.STComponent.Popups
{
    internal class EditMapPopup : STPopupBase
    {
        private PopupBottom newScenePopup;
        /// <summary>
        /// Collects the spoken text across both build methods: it is assigned from the title and
        /// message, extended with the two custom textboxes, and played with the button label added.
        /// </summary>
        private string ttsText = "";
        public EditMapPopup(View currentFocusedView) : base(currentFocusedView)
        {
            Logger.Start();
        }

        protected override void CreatePopupComponent()
        {
            Logger.Info(SIU.GetTVStringType());

            newScenePopup = new PopupBottom()
            {
                Name = "Edit Map Popup",
                UnitSize = new UnitSize(121, 80),
                ButtonCount = 1,
                TitleText = Resources.TV_SID_ST_MIX_CBDEC_EDIT_MAP_WITH_APP?.Replace("{0}", TextTool.GetSTNameText()),
                MessageText = Resources.TV_SID_ST_CCNOV_MAP_EDITED_MOBILE + " " + Resources.TV_SID_ST_MIX_CBOCT_CHECK_NOTI_SENT_MOBILE_EDITING_MAP?.Replace("{0}", VconfTool.GetScreenName()),
                CustomHeight = 22,
            };
            // This assignment must come before CreateCustomLayout; running it afterwards would
            // overwrite the textbox text that method appends.
            ttsText = newScenePopup.TitleText + ", " + newScenePopup.MessageText;
            newScenePopup.SetButtonText(0, Resources.COM_SID_OK);
            newScenePopup.ButtonEvent += pbOKButtonEvent;

            // CreateCustomLayout calls newScenePopup.AddToCustom, so it must run after
            // newScenePopup is created.
            CreateCustomLayout();
            popupLayout.Add(newScenePopup);
            popupLayout.UpdateLayout();

            // Spoken as, for example, "Title, Message,Info,Hint, OK": title and message, the two
            // custom texts, then the first button label.
            TtsService.Instance.Play(ttsText + ", " + newScenePopup.GetButtonText(0));
        }

        /// <summary>
        /// Builds the content area under the message: a multi-line instruction text, then a
        /// fixed-height row holding an icon and a hint. It appends both texts to ttsText and
        /// attaches the whole layout to newScenePopup.
        /// </summary>
        private void CreateCustomLayout()
        {
            var customLayout = new Layout(LayoutTypes.LinearVertical)
            {
                BackgroundColor = Color.Transparent,
                MinimumUnitSize = new UnitSize(109, 22)
            };
            customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            // The sizes fit together: a minimum width of 109 minus 3 + 3 side padding leaves 103
            // for the textbox. A height of 12 + 6 plus 2 + 2 vertical padding gives 22, which
            // matches both MinimumUnitSize and the popup's CustomHeight.
            customLayout.LayoutParam.Padding.Top = customLayout.LayoutParam.Padding.Bottom = 2;
            customLayout.LayoutParam.Padding.Left = customLayout.LayoutParam.Padding.Right = 3;
            customLayout.LayoutParam.ItemGap = 0;

            var textbox_01 = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSizeHeight = 12,
                MinimumUnitSize = new UnitSize(103, 12),
                BackgroundColor = Color.Transparent,
                Name = "TextBox_01",
                TextWeight = "QuavilorOneUI_500",
                PointSize = Constant.T28,
                OverflowOption = TextBox.TextOverflowOption.WordWrap,
                Text = SIU.GetRepDeviceTextResource("SID_ST_MIX_CBDEC_INFO_MSG_START_EDITING_MAP")?.Replace("{0}", TextTool.GetSTNameText())
            };
            textbox_01.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            // A null Text adds nothing here, since string concatenation treats null as empty.
            ttsText = ttsText + "," + textbox_01.Text;
            textbox_01.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customLayout.Add(textbox_01);

            // The row's widths add up to the textbox width above: icon 5 + ItemGap 1 + hint 97 =
            // 103.
            var subLayout_01 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "customSubLayout",
                UnitSizeHeight = 6,
                BackgroundColor = Color.Transparent
            };
            subLayout_01.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            subLayout_01.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            subLayout_01.LayoutParam.Padding.All = 0;
            subLayout_01.UnitMargin = 0;
            subLayout_01.LayoutParam.ItemGap = 1;
            var imagebox_01 = new ImageBox()
            {
                Name = "image_01",
                UnitSize = new UnitSize(5, 6),
                BackgroundColor = Color.Transparent,
                ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "image_internal/st_icon_editmap_popup.svg",
            };
            imagebox_01.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            imagebox_01.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            subLayout_01.Add(imagebox_01);

            var textbox_02 = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "TextBox_02",
                UnitSize = new UnitSize(97, 6),
                BackgroundColor = Color.Transparent,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                CellHorizontalAlignment = HorizontalAlignmentType.Right,
                Text = Resources.TV_SID_ST_CBDEC_MORE_BUTTON_FOUND_TOP_OF_THE_SCREEN
            };
            textbox_02.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            ttsText = ttsText + "," + textbox_02.Text;
            textbox_02.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            textbox_02.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            subLayout_01.Add(textbox_02);
            customLayout.Add(subLayout_01);
            newScenePopup.AddToCustom(customLayout);
        }

        private void pbOKButtonEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            // Only click events coming from a PopupBase are handled; focus and other event types
            // fall through without any effect.
            if (sender is PopupBase && e.EventType == PopupBase.EventTypes.Clicked)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");

                if (e.ButtonIndex == 0)
                {
                    Logger.Info();
                    // Speech is stopped before Deactivate so the text is not read out after the
                    // popup closes.
                    TtsService.Instance.Stop();
                    Deactivate();
                }
            }
        }

        protected override void SetFocus()
        {
            Logger.Start();

            newScenePopup.FocusedButtonIndex = 0;
        }
    }
}
