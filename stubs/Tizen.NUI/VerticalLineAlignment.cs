// Stand-in for the toolkit's vertical alignment of a text's lines within their line height
// (Tizen.NUI.VerticalLineAlignment, TextLabel.VerticalLineAlignment): kept, not drawn.
namespace Tizen.NUI
{
    public enum VerticalLineAlignment
    {
        Top,
        Center,
        Bottom,
    }
}
