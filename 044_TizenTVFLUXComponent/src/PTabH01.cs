/*
 * Defines a horizontal tab bar 10 units high whose items are single-line text tiles of 49 by 9
 * units. Initialize anchors the background to the top center and places a centered horizontal
 * layout at 1-2. It then builds the horizontal list at 1-2-1 inside that layout.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class PTabH01 : TabPresetBase
    {
        public PTabH01()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Reads TabItemSize on every call, so items take the 49 by 9 size set at the end of
        /// Initialize. The width stays reserved while the height follows the parent.
        /// </summary>
        internal override TextTileSingleLine CreateTabItemView()
        {
            var item = new TextTileSingleLine("C_TextTileSingleLine_01", true)
            {
                UnitSize = TabItemSize,
            };
            item.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            item.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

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
            horizontalLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            AddToElementTree("1-2", horizontalLayout, "MainLayout");
            AddToElementTree("1-2", horizontalLayout, "TabArea");

            CreateTabList("1-2-1", "Horizontal");

            this.TabItemSize = new UnitSize(49, 9);
        }
    }
}
