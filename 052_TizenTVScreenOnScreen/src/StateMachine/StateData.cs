/*
 * Holds four icon resource paths for a state: focused and unfocused, each in a normal and a
 * high-contrast form. ToString joins them for logging.
 */
using Tizen.TV.ScreenOnScreen.VirtualScreen;

namespace Tizen.TV.ScreenOnScreen.StateMachine
{
    public class StateData
    {
        public string focused_icon;
        public string unfocused_icon;
        public string focused_icon_highcontrast;
        public string unfocused_icon_highcontrast;

        public override string ToString()
        {
            return "focused_icon:" + focused_icon +
                    " unfocused_icon:" + unfocused_icon +
                    " focused_icon_highcontrast:" + focused_icon_highcontrast +
                    " unfocused_icon_highcontrast:" + unfocused_icon_highcontrast;
        }
    }
}
