/*
 * Inserts a tab at a position, widens the list to fit every item plus the gaps between them, and
 * tells the bridge that one item was inserted there.
 */
namespace Tizen.TV.FLUX.Component
{
    public partial class Tab
    {
        /// <summary>Adds a tab at <paramref name="index"/> (-1 or past the end: after the others).</summary>
        public void AddTabItem(TabItemData itemData, int index)
        {
            if (itemData == null)
            {
                return;
            }
            // An index equal to Count also falls back to the one-argument overload, which appends.
            if (index < 0 || index >= items.Count)
            {
                AddTabItem(itemData);
                return;
            }
            items.Insert(index, itemData);
            var size = ItemSize;
            // Example: 4 items 200 wide with a column gap of 10 give 4*200 + 3*10 = 830.
            list.UnitSize = new UnitSize(items.Count * size.Width + (items.Count - 1) * list.ColumnGap, size.Height);
            bridge.NotifyDataInserted(0, index, 1);
        }
    }
}
