using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Banner
    {
        /// <summary>Puts the item at the index among the items (past the end: after them).</summary>
        public void InsertItem(int index, View item)
        {
            if (index < 0 || index > items.Count)
            {
                index = items.Count;
            }
            items.Insert(index, item);
            bannerView.Insert(index, item);
            bannerView.UpdateLayout();
            ScrollToFocused();
        }
    }

    /// <summary>
    /// A banner as wide as its row, one item shown at a time (036's top full banner row):
    /// enableLoopScroll lets Left/Right run round; ArrowEnabled shows the arrows beside the item
    /// (none drawn here).
    /// </summary>
    public class FullBanner : Banner
    {
        public FullBanner(bool enableLoopScroll, string preset) : base(preset)
        {
            EnableLoopScroll = enableLoopScroll;
        }

        public bool ArrowEnabled { get; set; } = true;
    }
}
