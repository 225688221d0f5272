// Stand-in for the toolkit's text label, continued: the vertical alignment of its lines (kept).
namespace Tizen.NUI.BaseComponents
{
    public partial class TextLabel
    {
        public VerticalLineAlignment VerticalLineAlignment { get; set; } = VerticalLineAlignment.Top;
    }
}
