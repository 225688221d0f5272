/*
 * Builds a horizontal description panel for an add-screen zone, with a bold main line and a
 * smaller sub line of guide text side by side, filling the parent. The constructor creates both
 * text boxes, adds them in order and lays out once. GetGuideText reads both lines back as one
 * string. UpdateLayoutSize switches only the main box between its normal and minimum sizes.
 */
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using MultiScreen.Views;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;
using Constant = Tizen.TV.FLUX.Component.Constant;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Views.MVLayout
{
    using TextResource = MSView.TextResource.TextResource;

    class AddScreenDescriptionView : Layout
    {
        private TextBox addScreenMainText;
        private TextBox addScreenSubText;

        /// <summary>
        /// Fills the parent in both directions, indents from the left and centres children
        /// vertically, all before any child is added.
        /// </summary>
        public AddScreenDescriptionView() : base((LayoutTypes.HORIZONTAL))
        {
            FSLogger.Error("Create");

            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.LayoutParam.Padding.Left = ViewDefine.DESCRIPTION_BASELAYOUT_ADDSCREEN_PADDING_LEFT;
            this.LayoutParam.Align = Aligns.MIDDLE;

            // Both boxes must exist before AddViews runs, because the fields are only assigned in
            // these two methods.
            CreateAddScreenMainTextBox();
            CreateAddScreenSubTextBox();

            AddViews();
            this.UpdateLayout();
        }

        private void AddViews()
        {
            // The main box is added first, so it sits to the left of the sub box in the horizontal
            // layout.
            this.Add(addScreenMainText);
            this.Add(addScreenSubText);
        }

        private void CreateAddScreenMainTextBox()
        {
            addScreenMainText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "Main TextBox",
                UnitSize = new UnitSize(ViewDefine.DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_W, ViewDefine.DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_H),
                PointSize = Constant.T32,
                ThemeTextColorPreset = "CP_Info1100",
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = 2,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = TextResource.Resources.TV_SID_MVIEW_CCSEP_ADDING_CONTENT_DOT
            };
        }

        private void CreateAddScreenSubTextBox()
        {
            // The sub line is a formatted resource string with a second resource inserted as its
            // argument. It is top-aligned so wrapped text starts at the top edge.
            addScreenSubText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "Sub TextBox",
                UnitSize = new UnitSize(ViewDefine.DESCRIPTION_ADDSCREEN_SUB_TEXTBOX_W, ViewDefine.DESCRIPTION_ADDSCREEN_SUB_TEXTBOX_H),
                PointSize = Constant.T16,
                ThemeTextColorPreset = "CP_Info190",
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 3,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                Text = string.Format(TextResource.Resources.TV_SID_MVIEW_CCSEP_WATI_SCREENS_DISPLAYED_PRESS_BTN_LISG, TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_APP_SOURCE)
            };
        }

        /// <summary>
        /// Joins both lines with a comma and a space, so main text "A" and sub text "B" give "A,
        /// B".
        /// </summary>
        public string GetGuideText()
        {
            return addScreenMainText.Text + ", " + addScreenSubText.Text;
        }

        /// <summary>
        /// Only the main text box changes size, and the sub box keeps its creation size. Each
        /// branch calls UpdateLayout on the main box so the new width and height take effect.
        /// </summary>
        internal void UpdateLayoutSize(bool isSmallScreen)
        {
            if (isSmallScreen)
            {
                addScreenMainText.UnitSizeWidth = ViewDefine.DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_MIN_W;
                addScreenMainText.UnitSizeHeight = ViewDefine.DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_MIN_H;
                addScreenMainText.UpdateLayout();
            }
            else
            {
                addScreenMainText.UnitSizeWidth = ViewDefine.DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_W;
                addScreenMainText.UnitSizeHeight = ViewDefine.DESCRIPTION_ADDSCREEN_MAIN_TEXTBOX_H;
                addScreenMainText.UpdateLayout();
            }
        }
    }
}
