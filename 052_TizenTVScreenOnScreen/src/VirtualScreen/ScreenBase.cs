/*
 * Vertical and horizontal alignment choices for placing a screen.
 */
namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    public enum VAlignType
    {
        Top,
        Center,
        Bottom
    };

    public enum HAlignType
    {
        Left,
        Center,
        Right
    };
}
