/*
 * Configures a list layout of 69 by 49 units with no item gap, right alignment and a themed
 * background color chip.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views.PopupState
{
    internal class PresetSelectCustomLayout : Layout
    {
        public PresetSelectCustomLayout() : base(LayoutTypes.ListLayout)
        {
            Initialize();
        }

        private void Initialize()
        {
            Name = "CustomLayout";
            UnitSize = new UnitSize(69, 49);
            // Both resize policies are fixed, so the layout keeps the unit size set above.
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.ItemGap = 0;
            LayoutParam.Align = Aligns.Right;
            ThemeBackgroundColorChip = "CC_BG210";
        }
    }
}
