namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX vertical grid: its bridge's items in rows, filled and focused like a vertical list
    /// (<see cref="ListBase"/>); ColumnGap and RowGap are the gaps between items, in units.
    /// </summary>
    public partial class GridV : ListBase
    {
        public GridV(string preset) : base(preset, false)
        {
        }

        public int ColumnGap { get; set; }

        public int RowGap { get; set; }
    }
}
