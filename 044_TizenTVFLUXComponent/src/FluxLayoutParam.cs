namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The layout parameters of a FLUX view: how its parent sizes it (<see cref="LayoutItemParam"/>)
    /// and, for a layout, how it places its own children: the gap between them, the alignment,
    /// the inner padding (units), the rearrange rule and whether the order mirrors in RTL.
    /// </summary>
    public partial class FluxLayoutParam : LayoutItemParam
    {
        public int ItemGap { get; set; }
        public Aligns Align { get; set; } = Aligns.TopLeft;
        public Padding Padding { get; set; } = new Padding();
        public RearrangeRules Rearrange { get; set; } = RearrangeRules.Auto;
        public int RearrangeGap { get; set; }
        public bool EnableRTL { get; set; } = true;
    }
}
