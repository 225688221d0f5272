namespace Tizen.TV.FLUX.Component
{
    /// <summary>The shadow at an edge of a scrolling area, shown while there is more beyond that edge.</summary>
    public partial class ScrollShadow : Component
    {
        public enum Types
        {
            Top,
            Bottom,
            Left,
            Right,
        }

        public ScrollShadow(Types type) : base(null)
        {
            Type = type;
            if (type == Types.Left || type == Types.Right)
            {
                UnitSizeWidth = 2;
                LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            }
            else
            {
                UnitSizeHeight = 2;
                LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            }
            Hide();
        }

        public Types Type { get; }
    }
}
