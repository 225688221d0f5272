namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// How the layout a view sits in sizes it: the resize policy on each side, its weight among
    /// Shared siblings, its priority when space runs out, and whether its width reaches out to the
    /// whole UI area (the window's width) rather than its parent's.
    /// </summary>
    public partial class LayoutItemParam
    {
        public ResizePolicyTypes WidthResizePolicy { get; set; } = ResizePolicyTypes.Fixed;
        public ResizePolicyTypes HeightResizePolicy { get; set; } = ResizePolicyTypes.Fixed;
        public float Weight { get; set; } = 1;
        public int Priority { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
    }
}
