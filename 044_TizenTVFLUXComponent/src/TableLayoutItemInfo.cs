namespace Tizen.TV.FLUX.Component
{
    /// <summary>Where a child of a Table layout sits: its first cell and the cells it spans.</summary>
    public partial class TableLayoutItemInfo
    {
        public int ColumnIndex { get; set; }

        public int RowIndex { get; set; }

        public int ColumnSpan { get; set; } = 1;

        public int RowSpan { get; set; } = 1;
    }
}
