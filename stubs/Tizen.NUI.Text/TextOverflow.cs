// Stand-in for the UI toolkit's text overflow modes (Tizen.NUI.Text.TextOverflow): what a text
// does with what does not fit; FLUX text boxes take it as their OverflowOption number
// (Clip 0, Ellipsis 1, Wrap 2, as TextBox.OverflowOptions numbers them).
namespace Tizen.NUI.Text
{
    public enum TextOverflow
    {
        Clip,
        Ellipsis,
        Wrap,
    }
}
