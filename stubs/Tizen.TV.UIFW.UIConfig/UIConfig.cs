// Stand-in for the TV's UI configuration (Tizen.TV.UIFW.UIConfig.UIConfig): the pointing mode the
// device supports, from the setting `uifw.pointingmode` (a PointingMode name; default none), or
// the one an app declares for its UI.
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
            MOUSE_POINTING_MODE,
            /// <summary>The app follows whatever pointer the device has (the camera launcher, 003).</summary>
            Auto,
            /// <summary>The pointer moves as a touch on the screen (the IoT dashboard, 071).</summary>
            VIRTUAL_TOUCH,
            /// <summary>A pointer only moves the remote's focus (the PC-on-screen presentation, 045).</summary>
            AsRemoteFocusOnly,
            // The app supports a pointer (Multi View, 037).
            True = MOUSE_POINTING_MODE,
        }

        static PointingMode? declared;

        /// <summary>The mode an app declares for its UI (kept), else the device's.</summary>
        public static PointingMode SupportPointingMode
        {
            get => declared ?? (Enum.TryParse(Host.Setting("uifw.pointingmode", ""), true, out PointingMode mode) ? mode : PointingMode.PointingModeNone);
            set => declared = value;
        }
    }
}
