namespace Tizen.TV.FLUX.Component
{
    public partial class Loading
    {
        /// <summary>Where the indicator and its text sit in the loading component (kept as set).</summary>
        public Aligns RootLayoutAlignment { get; set; } = Aligns.Center;

        /// <summary>The gap (units) between the indicator and its text (kept as set).</summary>
        public int RootLayoutItemGap { get; set; }
    }
}
