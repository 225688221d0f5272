/*
 * Shows a fixed, localized description as a multi-line text box centered horizontally and aligned
 * to the top. It is 208 by 14 units, and its width may shrink to 119 units.
 */
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace MultiViewSetupApp.UI.LayoutSelectPage
{
    internal class NeckDescriptionTextBox : TextBox
    {
        public NeckDescriptionTextBox(string preset = "C_TextBoxMultiLine_01") : base(preset)
        {
            this.Name = "NeckDescriptionTextBox";
            Initialize();
        }

        private void Initialize()
        {
            this.Text = Resources.TV_SID_MVIEW_CBJUL_SELELCT_LAYOUT_WATCHING_MULTIPLE_CONTENT;

            this.MultiLine = true;
            this.UnitSize = new Tizen.TV.FLUX.UnitSize(208, 14);
            this.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(208, 14);
            // Only the width may shrink; the height stays at 14 units.
            this.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(119, 14);
            this.PointSize = Constant.T32;
            this.ThemeTextColorChip = "CC_Basic180";
            this.TextWeight = "QuavilorOneUI_400";
            // Overflow option 2 controls how text longer than the box is shown.
            this.OverflowOption = 2;
            this.VerticalAlign = VerticalAlignment.Top;
            this.HorizontalAlign = HorizontalAlignment.Center;
        }
    }
}
