/*
 * Shows a localized title built from two resource strings, as a multi-line text box centered in
 * both directions. Compared with the description box, it is taller at 18 units, uses a larger
 * point size and a heavier weight, and can shrink in width from 208 to 119 units.
 */
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;

namespace MultiViewSetupApp.UI.LayoutSelectPage
{
    internal class NeckTitleTextBox : TextBox
    {
        public NeckTitleTextBox(string preset = "C_TextBoxMultiLine_01") : base(preset)
        {
            this.Name = "NeckTitleTextBox";
            Initialize();
        }

        private void Initialize()
        {
            FSLogger.Error("Initialize()");
            // string.Format puts the second resource string into the placeholder of the first, so
            // the first must contain a placeholder such as {0} for the name to appear.
            this.Text = string.Format(Resources.TV_SID_MULTIVIEW_CAOCT_MAKE_MY_OWN, Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE); ;
            this.MultiLine = true;
            this.UnitSize = new Tizen.TV.FLUX.UnitSize(208, 18);
            this.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(208, 18);
            this.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(119, 18);
            this.PointSize = Constant.T56;
            this.ThemeTextColorChip = "CC_Basic1100";
            this.TextWeight = "QuavilorOneUI_700";
            this.OverflowOption = 2;
            this.VerticalAlign = VerticalAlignment.Center;
            this.HorizontalAlign = HorizontalAlignment.Center;
        }
    }
}
