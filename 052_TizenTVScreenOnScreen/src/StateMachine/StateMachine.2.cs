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
        Terminate
    }
}
