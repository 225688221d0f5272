/*
 * Returns the index of the first item, or the last when iterating backward, whose horizontal
 * screen span overlaps the container's, or lies wholly inside it when completeVisible is set;
 * returns -1 if none does.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class ListHVisibilityChecker : IVisibilityChecker
    {
        public ListHVisibilityChecker()
        {}

        public virtual int FindVisibleItemIndex(List<NListItem> items, View container, float widthScaleValue, bool completeVisible = false, bool backwardIteration = false)
        {
            if (container == null || items == null) return -1;

            int cboundaryStart = (int)(container.ScreenPosition.X);
            // Both spans use screen X plus width times widthScaleValue, truncated to int, so the
            // container and the items are compared in the same scaled units.
            int cboundaryEnd   = (int)(container.ScreenPosition.X + container.SizeWidth * widthScaleValue);

            if (backwardIteration == true)
            {
                for (int i = items.Count - 1; i >= 0; --i)
                {
                    NListItem item = items[i];
                    // Null items or items without comp are skipped without shifting indexes.
                    if (item == null || item.comp == null) continue;

                    if (IsItemVisible(cboundaryStart, cboundaryEnd, item, widthScaleValue, completeVisible)) return i;
                }
            }
            else
            {
                for (int i = 0; i < items.Count; ++i)
                {
                    NListItem item = items[i];
                    if (item == null || item.comp == null) continue;

                    if (IsItemVisible(cboundaryStart, cboundaryEnd, item, widthScaleValue, completeVisible)) return i;
                }
            }

            return -1;
        }

        private bool IsItemVisible(int boundaryStart, int boundaryEnd, NListItem item, float widthScaleValue, bool completeVisible = false)
        {
            int ivstart = (int)(item.comp.ScreenPosition.X);
            int ivend   = (int)(ivstart + item.comp.SizeWidth * widthScaleValue);

            if (completeVisible)
            {
                return (boundaryStart <= ivstart && ivend <= boundaryEnd);
            }
            else
            {
                // An item touching the container's left edge counts, but one starting exactly at
                // its right edge does not: with container [100,600], an item at [580,630] passes
                // here but fails the complete test because 630 > 600.
                return (boundaryStart <= ivend && ivstart < boundaryEnd);
            }
        }
    }
}
