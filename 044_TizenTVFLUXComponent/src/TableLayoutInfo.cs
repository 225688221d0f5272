namespace Tizen.TV.FLUX.Component
{
    /// <summary>The grid of a Table layout: its columns and rows (cells share the inner size, ItemGap apart).</summary>
    public partial class TableLayoutInfo
    {
        public int ColumnCount { get; set; } = 1;

        public int RowCount { get; set; } = 1;
    }
}
