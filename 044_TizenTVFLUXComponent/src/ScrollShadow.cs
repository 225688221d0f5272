namespace Tizen.TV.FLUX.Component
{
    /// <summary>The shadow at the top or bottom edge of a scrolling area, shown while there is more beyond that edge.</summary>
    public partial class ScrollShadow : Component
    {
        public enum Types
        {
            Top,
            Bottom,
        }

        public ScrollShadow(Types type) : base(null)
        {
            Type = type;
            UnitSizeHeight = 2;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Hide();
        }

        public Types Type { get; }
    }
}
