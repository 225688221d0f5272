/*
 * Removes a run of options and tells the list which rows went.
 */
namespace Tizen.TV.FLUX.Component
{
    public partial class ListOption
    {
        /// <summary>Removes <paramref name="count"/> options from <paramref name="index"/> on.</summary>
        public void RemoveData(int index, int count)
        {
            if (index < 0 || count <= 0 || index >= options.Items.Count)
            {
                return;
            }
            // Trims the run at the end: with 5 items, index 3 and count 10 removes 2.
            count = global::System.Math.Min(count, options.Items.Count - index);
            options.Items.RemoveRange(index, count);
            // A selection now past the end is cleared.
            if (selectIndex >= options.Items.Count)
            {
                selectIndex = -1;
            }
            options.NotifyDataRemoved(0, index, count);
        }
    }
}
