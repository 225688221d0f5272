/*
 * Defines a 10-unit-high horizontal tab bar with 49 by 9 items, built from the
 * C_TextTileSingleLine_02 preset with their SubText1 hidden.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class PTabH02 : TabPresetBase
    {
        public PTabH02()
            : base()
        {
            Initialize();
        }

        internal override TextTileSingleLine CreateTabItemView()
        {
            var item = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                UnitSize = TabItemSize,
            };
            item.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            item.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // The pattern match skips presets of other types, and ?. skips the hide when the
            // preset has no SubText1, so an item is returned either way.
            if (item.preset is TextTileSingleLinePresetBase preset)
            {
                preset.SubText1?.Hide();
            }

            return item;
        }

        private void Initialize()
        {
            this.UnitSize = new UnitSize(0, 10);
            this.MinimumUnitSize = new UnitSize(0, 8);

            if (Background != null)
            {
                Background.ParentOrigin = ParentOrigin.TopCenter;
                Background.PivotPoint = PivotPoint.TopCenter;
                Background.PositionUsesPivotPoint = true;
            }

            var horizontalLayout = new Layout(LayoutTypes.FlexH);
            horizontalLayout.LayoutParam.Align = Aligns.Center;
            // Rearrange is turned off for the centered row that hosts the list at 1-2-1.
            horizontalLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            AddToElementTree("1-2", horizontalLayout, "MainLayout");
            AddToElementTree("1-2", horizontalLayout, "TabArea");

            CreateTabList("1-2-1", "Horizontal");

            this.TabItemSize = new UnitSize(49, 9);
        }
    }
}
