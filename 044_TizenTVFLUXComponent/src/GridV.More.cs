namespace Tizen.TV.FLUX.Component
{
    public partial class GridV
    {
        /// <summary>A grid of spanCount columns (kept; items are placed one a row as in a list).</summary>
        public GridV(string preset, int spanCount) : this(preset)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; } = 1;
    }
}
