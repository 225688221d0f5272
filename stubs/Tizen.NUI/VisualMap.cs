// Stand-in for the UI toolkit's visuals (Tizen.NUI.VisualMap, ImageVisual, BorderVisual, and
// Visual's alignment names): what a visual view shows, its properties kept as set. Nothing is drawn.
namespace Tizen.NUI
{
    public static class Visual
    {
        public enum AlignType
        {
            TopBegin,
            TopCenter,
            TopEnd,
            CenterBegin,
            Center,
            CenterEnd,
            BottomBegin,
            BottomCenter,
            BottomEnd,
        }
    }

    public class VisualMap
    {
        public Size2D Size { get; set; }
        public Vector2 Position { get; set; }
        public Visual.AlignType Origin { get; set; }
        public Visual.AlignType AnchorPoint { get; set; }
        public float Opacity { get; set; } = 1f;
    }

    public class ImageVisual : VisualMap
    {
        public string URL { get; set; }
        public RelativeVector4 PixelArea { get; set; }
    }

    public class BorderVisual : VisualMap
    {
        public Color Color { get; set; }
        public float BorderSize { get; set; }
    }
}
