/*
 * Sets up the horizontal grid that BodyBottomGridLayout uses. The grid itself is not focusable,
 * its unit width may range from 119 to 219 so the layout can switch widths on rotation, the start
 * is padded, and both scroll shadows are hidden.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    internal class BottomGridH : GridH
    {
        public BottomGridH(string preset = "P_GridH_01") : base(preset)
        {
            Name = "BodyGridH";

            Initialize();
        }

        private void Initialize()
        {
            FSLogger.Error("Initialize");

            PressFeedbackEnabled = true;
            Focusable = false;

            UnitSize = new UnitSize(219, 31);
            MaximumUnitSize = new UnitSize(219, 31);
            MinimumUnitSize = new UnitSize(119, 31);
            Padding = new Tizen.NUI.Extents(10, 0, 2, 0);
            ColumnGap = 1;
            MouseArrowEnabled = false;

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

            var scrollShadowLeft = GetElement("ScrollShadowLeft");
            // The shadows are hidden only when both elements exist; if either is missing, neither
            // is changed.
            if (scrollShadowLeft != null && GetElement("ScrollShadowRight") is var scrollShadowRight && scrollShadowRight != null)
            {
                scrollShadowLeft.Opacity = 0;
                scrollShadowRight.Opacity = 0;
            }
        }
    }
}
