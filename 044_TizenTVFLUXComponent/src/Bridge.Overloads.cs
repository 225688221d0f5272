namespace Tizen.TV.FLUX.Component
{
    public partial class Bridge
    {
        /// <summary>One item was inserted at <paramref name="itemIndex"/> (with or without motion: the list shows no motion).</summary>
        public void NotifyDataInserted(int groupIndex, int itemIndex, bool motionEnabled) => NotifyDataInserted(groupIndex, itemIndex, 1);

        /// <summary>The item at <paramref name="itemIndex"/> changed.</summary>
        public void NotifyDataChanged(int groupIndex, int itemIndex) => NotifyDataChanged(groupIndex, itemIndex, 1);

        /// <summary>All items changed; the item to show first and its offset are a hint (the list keeps the focused position).</summary>
        public void NotifyDataReset(int groupIndex, int itemIndex, int offset) => NotifyDataReset();
    }
}
