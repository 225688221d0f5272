using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The loaded item views in list order, and the held-key repeat interval (the Edenview home's sidebar, 034).</summary>
    public partial class ListBase
    {
        /// <summary>A loaded item: its place and its view.</summary>
        public class LoadedItem
        {
            public LoadedItem(int groupIndex, int itemIndex, Component itemView)
            {
                GroupIndex = groupIndex;
                ItemIndex = itemIndex;
                ItemView = itemView;
            }

            public int GroupIndex { get; }

            public int ItemIndex { get; }

            public Component ItemView { get; }
        }

        /// <summary>The least time (ms) between two moves of a held key (kept; keys come one at a time here).</summary>
        public double KeySkipIntervalTime { get; set; }

        public List<LoadedItem> GetLoadedItems()
        {
            var items = new List<LoadedItem>();
            for (int g = 0; g < itemViews.Count; g++)
            {
                for (int i = 0; i < itemViews[g].Count; i++)
                {
                    items.Add(new LoadedItem(g, i, itemViews[g][i]));
                }
            }
            return items;
        }
    }
}
