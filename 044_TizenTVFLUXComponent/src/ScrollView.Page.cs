namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollView
    {
        /// <summary>Whether a long key press scrolls fast (kept).</summary>
        public bool FastScrollEnabled { get; set; }

        /// <summary>Lays the content out again (the scroll motion is not drawn).</summary>
        public void UpdateLayoutWithAnimation() => UpdateLayout();
    }
}
