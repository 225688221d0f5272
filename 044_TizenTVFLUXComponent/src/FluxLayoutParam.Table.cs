namespace Tizen.TV.FLUX.Component
{
    public partial class FluxLayoutParam
    {
        /// <summary>The grid, when the layout holding this parameter is a Table.</summary>
        public TableLayoutInfo TableLayoutInfo { get; } = new TableLayoutInfo();

        /// <summary>The cells of the child holding this parameter, in a Table layout.</summary>
        public TableLayoutItemInfo TableLayoutItemInfo { get; } = new TableLayoutItemInfo();
    }
}
