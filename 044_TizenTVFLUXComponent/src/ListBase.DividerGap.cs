namespace Tizen.TV.FLUX.Component
{
    public partial class ListBase
    {
        /// <summary>The gap (units) an item divider takes between items (kept).</summary>
        public int ItemDividerGap { get; set; }
    }
}
