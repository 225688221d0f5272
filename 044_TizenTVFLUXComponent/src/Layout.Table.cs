using System;
using System.Linq;

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>
        /// Table: the inner area is cut into ColumnCount x RowCount cells, ItemGap units apart; each
        /// shown child takes the cells its TableLayoutItemInfo names (index and span).
        /// </summary>
        void ArrangeTable()
        {
            var table = LayoutParam.TableLayoutInfo;
            int columns = Math.Max(1, table.ColumnCount);
            int rows = Math.Max(1, table.RowCount);
            float gap = Px(LayoutParam.ItemGap);
            float cellWidth = Math.Max(0, (InnerWidth - gap * (columns - 1)) / columns);
            float cellHeight = Math.Max(0, (InnerHeight - gap * (rows - 1)) / rows);
            foreach (var child in LayoutChildren(true).ToList())
            {
                var cell = (ParamOf(child) as FluxLayoutParam)?.TableLayoutItemInfo ?? new TableLayoutItemInfo();
                int columnSpan = Math.Max(1, cell.ColumnSpan);
                int rowSpan = Math.Max(1, cell.RowSpan);
                SizeChild(child, InnerWidth, InnerHeight, cellWidth * columnSpan + gap * (columnSpan - 1), cellHeight * rowSpan + gap * (rowSpan - 1));
                PlaceChild(child, PaddingLeft + cell.ColumnIndex * (cellWidth + gap), PaddingTop + cell.RowIndex * (cellHeight + gap));
            }
        }
    }
}
