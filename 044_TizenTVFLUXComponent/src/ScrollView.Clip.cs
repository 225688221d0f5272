namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollView
    {
        /// <summary>Whether the scroll view shows content across the whole UI width, past its own sides (kept).</summary>
        public bool ExpandClippingWidthToUIArea { get; set; }
    }
}
