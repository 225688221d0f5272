namespace Tizen.TV.FLUX.Component
{
    public partial class ListV
    {
        /// <summary>The index (across groups) of the first item wholly inside the list; -1 when none is.</summary>
        public int GetFirstCompleteVisibleItem()
        {
            for (int index = 0; ToGroupItem(index, out int g, out int i); index++)
            {
                if (IsWhollyVisible(GetLoadedItemView(g, i)))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>The index (across groups) of the last item wholly inside the list; -1 when none is.</summary>
        public int GetLastCompleteVisibleItem()
        {
            int last = -1;
            for (int index = 0; ToGroupItem(index, out int g, out int i); index++)
            {
                if (IsWhollyVisible(GetLoadedItemView(g, i)))
                {
                    last = index;
                }
            }
            return last;
        }
        /// <summary>The first item wholly inside the list: its group, its index in the group and its view (-1, -1, null: none).</summary>
        public void GetFirstCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            Locate(GetFirstCompleteVisibleItem(), out groupIndex, out itemIndex, out itemView);
        }

        /// <summary>The last item wholly inside the list: its group, its index in the group and its view (-1, -1, null: none).</summary>
        public void GetLastCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
        {
            Locate(GetLastCompleteVisibleItem(), out groupIndex, out itemIndex, out itemView);
        }

        void Locate(int index, out int groupIndex, out int itemIndex, out Component itemView)
        {
            if (!ToGroupItem(index, out groupIndex, out itemIndex))
            {
                groupIndex = -1;
                itemIndex = -1;
            }
            itemView = GetLoadedItemView(groupIndex, itemIndex);
        }
    }
}
