/*
 * Shows the instruction line that asks the user to pick an app or source for a numbered screen. It
 * starts with SCREEN1; UpdateText rewrites it for another screen, and GetText returns whatever is
 * shown now.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    /// <summary>
    /// BottomGridTextLayout class.
    /// </summary>
    internal class BottomGridTextLayout : Layout
    {
        private TextBox textBox;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BottomGridTextLayout() : base(LayoutTypes.AbsoluteLayout)
        {
            Name = "BodyTextLayout";

            Initialize();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
            FSLogger.Error($"Initialize()");

            UnitSize = new UnitSize(219, 7);
            MaximumUnitSize = new UnitSize(219, 7);
            MinimumUnitSize = new UnitSize(119, 7);

            LayoutParam.Align = Aligns.Center;
            // Leaves 2 units above the text inside the 7-unit height.
            LayoutParam.Padding.Top = 2;

            textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "BodyTextBox",
                Text = GetTitleText(MVScreenPosition.SCREEN1),
                UnitSize = new UnitSize(219, 5),
                MaximumUnitSize = new UnitSize(219, 5),
                MinimumUnitSize = new UnitSize(119, 5),
                UnitPadding = new Extents(10, 0, 0, 0),
                PointSize = Constant.T24,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 2,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };

            Add(textBox);
        }

        internal void UpdateText(MVScreenPosition screen)
        {
            textBox.Text = GetTitleText(screen);
        }

        private string GetTitleText(MVScreenPosition screen)
        {
            // The screen's integer enum value fills the format placeholder, so the number shown is
            // that value cast directly.
            return string.Format(Resources.TV_SID_MVIEW_MIX_CBJUL_SELECT_APP_SOURCE_VIEW, (int)screen);
        }

        internal string GetText()
        {
            return textBox.Text;
        }
    }
}
