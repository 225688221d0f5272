namespace Tizen.TV.FLUX.Component
{
    public partial class Pagination
    {
        /// <summary>The theme colour chip of the dots (kept, not drawn).</summary>
        public string ThemeOverlayColorChip { get; set; }
    }
}
