// Stand-in for the TV's UI configuration (Tizen.TV.UIFW.UIConfig.UIConfig): the pointing mode the
// device supports, from the setting `uifw.pointingmode` (a PointingMode name; default none).
using System;
using StubHost;

namespace Tizen.TV.UIFW.UIConfig
{
    public static class UIConfig
    {
        public enum PointingMode
        {
            PointingModeNone,
            TouchPad,
            DirectionOnTouchTouch,
        }

        public static PointingMode SupportPointingMode
            => Enum.TryParse(Host.Setting("uifw.pointingmode", ""), true, out PointingMode mode) ? mode : PointingMode.PointingModeNone;
    }
}
