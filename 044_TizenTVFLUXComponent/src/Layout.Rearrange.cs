using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>
        /// A Horizontal layout whose Rearrange is Vertical puts the children that no longer fit on
        /// a row onto new rows below it (RearrangeGap units between rows, ItemGap between the
        /// children of a row); each row and the block of rows are aligned by Align. False when all
        /// children fit on one row: the row is then laid out as usual.
        /// </summary>
        bool ArrangeRows()
        {
            if (LayoutParam.Rearrange != RearrangeRules.Vertical)
            {
                return false;
            }
            var children = LayoutChildren(true).ToList();
            float gap = Px(LayoutParam.ItemGap);
            foreach (var child in children)
            {
                SizeChild(child, InnerWidth, InnerHeight, null, null);
            }
            float Width(View child) => child.SizeWidth + MarginBefore(child, true) + MarginAfter(child, true);
            if (children.Sum(Width) + gap * Math.Max(0, children.Count - 1) <= InnerWidth)
            {
                return false;
            }

            var rows = new List<List<View>>();
            float rowWidth = 0;
            foreach (var child in children)
            {
                if (rows.Count == 0 || rowWidth + gap + Width(child) > InnerWidth)
                {
                    rows.Add(new List<View>());
                    rowWidth = -gap;
                }
                rows[rows.Count - 1].Add(child);
                rowWidth += gap + Width(child);
            }

            float rowGap = Px(LayoutParam.RearrangeGap);
            var heights = rows.Select(row => row.Max(c => c.SizeHeight + MarginBefore(c, false) + MarginAfter(c, false))).ToList();
            float block = heights.Sum() + rowGap * (rows.Count - 1);
            var (ah, av) = AlignFactors(LayoutParam.Align);
            float top = PaddingTop + Math.Max(0, InnerHeight - block) * av;
            for (int r = 0; r < rows.Count; r++)
            {
                float width = rows[r].Sum(Width) + gap * (rows[r].Count - 1);
                float cursor = PaddingLeft + Math.Max(0, InnerWidth - width) * ah;
                foreach (var child in rows[r])
                {
                    cursor += MarginBefore(child, true);
                    float x = Mirrored ? SizeWidth - cursor - child.SizeWidth : cursor;
                    PlaceChild(child, x, top + MarginBefore(child, false));
                    cursor += child.SizeWidth + MarginAfter(child, true) + gap;
                }
                top += heights[r] + rowGap;
            }
            return true;
        }
    }
}
