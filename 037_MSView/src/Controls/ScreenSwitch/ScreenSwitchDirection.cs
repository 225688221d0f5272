/*
 * The same five switch directions, declared separately in this namespace.
 */
using MSView.Controls.Screen;

namespace MSView.Controls.ScreenSwitch
{
    public enum ScreenSwitchDirection
    {
        None,
        Up,
        Down,
        Left,
        Right
    }
}
