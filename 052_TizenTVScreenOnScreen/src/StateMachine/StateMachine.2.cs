using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.StateMachine
{
    /// <summary>
    /// The phases a state change passes through, listed in order.
    /// </summary>
    public enum Status
    {
        Init,
        PreCondition,
        Ready,
        Done,
        PostCondition
    }

    /// <summary>
    /// Why a state change was requested.
    /// </summary>
    public enum RequestReason
    {
        Init,
        LayoutChange,
        ScreenResize,
        ScreenSwitch,
        ScreenPositionChange,
        ScreenSizeChange,
        AddScreen,
        RemoveScreen,
        Relaunch,
        Terminate,

        // The reasons MSView (037) gives: other names of the ones above, then its own.
        Initializing = Init,
        RELAUNCH = Relaunch,
        ChangeScreenSize = ScreenSizeChange,
        ChangeScreenPosition = ScreenPositionChange,
        ChangeLayout = LayoutChange,
        DeleteScreen = RemoveScreen,
        Navigation = 100,
        LAUNCH = 101,
        DEVICE_ROTATION = 102,
        DeviceRotation = DEVICE_ROTATION,
    }
}
