namespace Tizen.TV.FLUX.Component
{
    public partial class ListBase
    {
        /// <summary>Makes the item at <paramref name="index"/> (across groups) the focused one without giving it the focus.</summary>
        internal void KeepFocusIndex(int index)
        {
            if (ToGroupItem(index, out int g, out int i))
            {
                focusGroup = g;
                focusItem = i;
            }
        }

        /// <summary>The first item wholly inside the list's area (-1 and null when none is).</summary>
        public void GetFirstVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            for (int g = 0; g < itemViews.Count; g++)
            {
                for (int i = 0; i < itemViews[g].Count; i++)
                {
                    if (IsWhollyVisible(itemViews[g][i]))
                    {
                        (groupIndex, itemIndex, itemView) = (g, i, itemViews[g][i]);
                        return;
                    }
                }
            }
            (groupIndex, itemIndex, itemView) = (-1, -1, null);
        }

        /// <summary>The last item wholly inside the list's area (-1 and null when none is).</summary>
        public void GetLastVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            for (int g = itemViews.Count - 1; g >= 0; g--)
            {
                for (int i = itemViews[g].Count - 1; i >= 0; i--)
                {
                    if (IsWhollyVisible(itemViews[g][i]))
                    {
                        (groupIndex, itemIndex, itemView) = (g, i, itemViews[g][i]);
                        return;
                    }
                }
            }
            (groupIndex, itemIndex, itemView) = (-1, -1, null);
        }
    }
}
