/*
 * The direction of one screen-size step: smaller or larger.
 */
namespace MSView.Controls.ScreenSize
{
    public enum ScreenSizeEvent
    {
        SizeDown,
        SizeUp
    }
}
