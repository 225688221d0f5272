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
        PostCondition,

        // The phases MSView (037) reacts to between Ready and Done (the machine runs them in the
        // order of StateMachine.Phases), then the results and waits it names.
        StateArrangement,
        SetVirtualScreen,
        FocusArrangement,
        UiDrawing,
        UpdatePresentation,
        Effect,
        PostHandling,
        Fail,
        Cancel,
        DISABLED,
        STOPPING,
        SHOW,
        HIDE_MULTI_VIEW,
        WAIT_RESULT_EFFECT_START,
        WAIT_RESULT_APP_LAUNCH,
        WAIT_RESULT_EFFECT_END,
        // The wait MSView (037) names for the screens' resize animation.
        PerformingScreenResizeAnimation,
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

        // The reasons MSView (037) gives: other names of the ones above, then its own. Its first
        // launch is a launch like a relaunch: the initial focus the launch data set is taken in
        // FocusControl's Relaunch case, and the launch's own steps run for Initializing.
        Initializing = Relaunch,
        RELAUNCH = Relaunch,
        ChangeScreenSize = ScreenSizeChange,
        ChangeScreenPosition = ScreenPositionChange,
        ChangeLayout = LayoutChange,
        DeleteScreen = RemoveScreen,
        Navigation = 100,
        LAUNCH = Relaunch,
        AppStart = Relaunch,
        LaunchApp = Relaunch,
        ScreenRelaunch = Relaunch,
        AppLaunchRequest = Relaunch,
        DEVICE_ROTATION = 102,
        DeviceRotation = DEVICE_ROTATION,
        NONE,
        AppControl,
        AppRotation,
        ByApp,
        CAST_OFF,
        CHANNEL_CONNECT,
        CIS_RESULT,
        Change,
        ExitMV,
        InputChange,
        LayoutChange_Toggle,
        MVLayout,
        Move,
        MoveScreen,
        MultiLayout,
        OPERATION,
        OSDShown,
        PositionSetting,
        Preview,
        RBT_MULTI_LAUNCH,
        RBT_MULTI_LAUNCH_TO_FIRST_POSITION,
        RBT_MULTI_LAUNCH_TO_SECOND_POSITION,
        RCU_KEY,
        RESPONSE_REQUEST,
        RequestRemoveView,
        RequestSecondaryWithAction,
        ReservePIP,
        SCREEN_LAYOUT_RESET,
        ShowAddViewButton,
        SizeSetting,
        SwitchSetting,
        USER,
        USER_MODE,
        USER_SOURCE,
        USER_VOLUME,
        Update,
        UpdateView,
        UserActionKeyEvent,
        UserOperation,
        VOICE_GUIDE,
        VSChange,
        FullScreen2P,
        FullScreen2P_Break,
    }
}
