namespace Tizen.TV.FLUX.Component
{
    public partial class FluxLayoutParam
    {
        /// <summary>The type of the layout that holds this parameter (null: the layout's own, <see cref="Layout.LayoutType"/>).</summary>
        public LayoutTypes? type { get; set; }

        /// <summary>The same as <see cref="type"/> (the name the IoT dashboard, 071, uses).</summary>
        public LayoutTypes? Type { get => type; set => type = value; }
    }
}
