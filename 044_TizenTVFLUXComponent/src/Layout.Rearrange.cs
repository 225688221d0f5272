using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>
        /// Whether the children that no longer fit on a row go onto new rows below it: a
        /// Horizontal layout's do unless its Rearrange is set to another rule than Vertical or
        /// Horizontal.
        /// </summary>
        bool Wraps => LayoutType == LayoutTypes.Horizontal && (LayoutParam.Rearrange == RearrangeRules.Vertical
            || LayoutParam.Rearrange == RearrangeRules.Horizontal || LayoutParam.Rearrange == RearrangeRules.Auto);

        /// <summary>
        /// The width a row breaks at: the inner width, or for a layout as wide as its children
        /// its largest unit width, else the unit width it was given, else the room its parent has.
        /// </summary>
        float WrapWidth
        {
            get
            {
                var policy = LayoutParam.WidthResizePolicy;
                if (policy != ResizePolicyTypes.FitToChildren && policy != ResizePolicyTypes.UseNaturalSize)
                {
                    return InnerWidth;
                }
                float width = (MaximumUnitSize?.Width ?? 0) > 0 ? Px(MaximumUnitSize.Width) : GivenWidth > 0 ? GivenWidth : Room;
                return Math.Max(0, width - PaddingLeft - PaddingRight);
            }
        }

        /// <summary>The children in rows of at most <paramref name="limit"/> wide (a child wider than that on a row of its own).</summary>
        static List<List<View>> BreakRows(List<View> children, Func<View, float> width, float gap, float limit)
        {
            var rows = new List<List<View>>();
            float rowWidth = 0;
            foreach (var child in children)
            {
                if (rows.Count == 0 || rowWidth + gap + width(child) > limit)
                {
                    rows.Add(new List<View>());
                    rowWidth = -gap;
                }
                rows[rows.Count - 1].Add(child);
                rowWidth += gap + width(child);
            }
            return rows;
        }

        /// <summary>A child's height on a row: what it holds when it would be as high as the layout.</summary>
        static float RowHeight(View child) => FillsParent(child, false) && child is ComponentBase component ? component.FitExtent(false) : ChildFitSize(child, false);

        /// <summary>The size on one side that holds the children in their rows, with the padding.</summary>
        float WrappedExtent(bool horizontal)
        {
            var children = LayoutChildren(true).ToList();
            float limit = WrapWidth;
            float gap = Px(LayoutParam.ItemGap);
            foreach (var child in children.OfType<ComponentBase>())
            {
                child.Room = limit;
            }
            // As wide as ArrangeRows makes it when the row is that wide.
            float Width(View child) => ClampWidth(child, ChildExtent(child, true, limit)) + MarginBefore(child, true) + MarginAfter(child, true);
            float Height(View child) => RowHeight(child) + MarginBefore(child, false) + MarginAfter(child, false);
            var rows = BreakRows(children, Width, gap, limit);
            float extent = horizontal ? rows.Select(row => row.Sum(Width) + gap * (row.Count - 1)).DefaultIfEmpty(0).Max()
                : rows.Sum(row => row.Max(Height)) + Px(LayoutParam.RearrangeGap) * Math.Max(0, rows.Count - 1);
            return extent + (horizontal ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom);
        }

        /// <summary>
        /// A row that wraps puts the children that no longer fit on it onto new rows below it
        /// (RearrangeGap units between rows, ItemGap between the children of a row); each row and
        /// the block of rows are aligned by Align. False when all children fit on one row: the row
        /// is then laid out as usual.
        /// </summary>
        bool ArrangeRows()
        {
            if (!Wraps)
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
            // In a row that wraps only where it must (Auto), a child that shares it (FillToParent,
            // Shared) takes what the others leave: it wraps no row.
            bool sharedTakesRest = LayoutParam.Rearrange == RearrangeRules.Auto;
            if (children.Sum(c => sharedTakesRest && FillsParent(c, true) ? 0 : Width(c)) + gap * Math.Max(0, children.Count - 1) <= InnerWidth)
            {
                return false;
            }

            var rows = BreakRows(children, Width, gap, InnerWidth);
            // On one of several rows a child as high as the layout is as high as what it holds.
            foreach (var child in children.Where(c => FillsParent(c, false)))
            {
                SizeChild(child, InnerWidth, InnerHeight, child.SizeWidth, RowHeight(child));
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
