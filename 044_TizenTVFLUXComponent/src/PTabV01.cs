/*
 * Defines a vertical tab column of 59 by 119 units with a hidden, parent-filling background and a
 * vertical list at 1-2. Items use the C_TextTileSingleLine_02 preset with SubText1 hidden. They
 * take their width from the parent and keep a reserved height of 10.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class PTabV01 : TabPresetBase
    {
        public PTabV01()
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

            item.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            item.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            if (item.preset is TextTileSingleLinePresetBase preset)
            {
                preset.SubText1?.Hide();
            }

            return item;
        }

        private void Initialize()
        {
            this.UnitSize = new UnitSize(59, 119);
            this.MinimumUnitSize = new UnitSize(0, 8);

            if (Background != null)
            {
                Background.WidthResizePolicy = ResizePolicyType.FillToParent;
                Background.HeightResizePolicy = ResizePolicyType.FillToParent;
                Background.Hide();
            }

            CreateTabList("1-2", "Vertical");

            // The 44-unit width equals 59 minus the list's 8 and 7 units of start and end padding
            // (59 - 15 = 44).
            this.TabItemSize = new UnitSize(44, 10);
        }
    }
}
