namespace Tizen.TV.FLUX.Component
{
    /// <summary>The plate behind a tooltip, with its arrow (size and padding in units) on one side.</summary>
    public partial class BackgroundShape : Component
    {
        public BackgroundShape(int arrowUnitSize, int arrowUnitPadding) : base(null)
        {
            ArrowUnitSize = arrowUnitSize;
            ArrowUnitPadding = arrowUnitPadding;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
        }

        public int ArrowUnitSize { get; set; }

        public int ArrowUnitPadding { get; set; }

        public Tooltip.ArrowImagePosition ArrowPosition { get; set; } = Tooltip.ArrowImagePosition.Bottom;
    }
}
