namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The events the home's views and controllers send each other through ViewEventHandler
    /// (each listener's OnViewEvent gets the event and its ViewEventArgs).
    /// </summary>
    public enum ViewEvent
    {
        BACK_TO_ROOT_PAGE,
        BTN_CLICK,
        ChangeSideBarMode,
        DISABLE_SECOND_DEPTH,
        DimStateChanged,
        DisableTouch,
        DismissOnSelectLoading,
        DisplayStatusChanged,
        EnableTouch,
        ExitPartial,
        FOCUS_ON_FROM_KEY,
        FOCUS_TRANSITION,
        FocusActionBar,
        FocusChanged,
        FocusCurrent,
        FocusGained,
        FocusHome,
        FocusMoved,
        FocusStateChanged,
        FocusToPage,
        FocusToPartialUI,
        FocusToSideBar,
        FocusToSystem,
        FpsUnlock,
        HIDE_CALLBACK,
        HIDE_EXTENDED_MENU_REQUIRE,
        HIDE_PREVIEW_REQUIRE,
        HideLoading,
        HomeClosed,
        LAUNCHER_MOVE_MODE_CHANGED,
        LayerGainFocus,
        MENU_CREATE,
        MENU_RETURN,
        MoveModeUpdated,
        MoveRequestEnd,
        NeedChangeLoadingText,
        NotifyFocusModel,
        OnHide,
        OnKeyEvent,
        OnSelectDone,
        OnShow,
        PageChanged,
        PartialState,
        PopFocus,
        PopupVisibility,
        REQUIRED_DIM,
        REQUIRED_POP_CURRENT_FOCUS_PAGE,
        REQUIRED_PUSH_MENU_FOCUS_PAGE,
        RequestPantomime,
        RequestPreloading,
        ResetSideBarAutoHideTimer,
        ResumedPconScreen,
        ReturnToLeftPanel,
        ReturnToPrevState,
        SHOW,
        SHOW_CALLBACK,
        SHOW_MAIN,
        SWITCH_PAGE,
        SetPageInitState,
        ShowLoading,
        ShowOnSelectLoading,
        ShowPage,
        SwitchMoveMode,
        SwitchingFocusRequested,
        TAG_RELOAD_ITEMS,
        TILE_AUTOPLAY_PLAY,
        ToggleSideBar,
        UPDATE_CSFS_ORIENTATION,
        UPDATE_DIMMED,
        UPDATE_FOCUS,
        VIEW_FOCUS_CHANGED,
        VIEW_SHOW_LOADING,
        ViewEvent_DECIDE_FOCUSSTATE,
        WidgetVisibleChange,
        // The view leaves a tile (the lifestyle widget 138 sends it with ViewAction.GoToFTE before it starts the art FTE).
        Back,
        // The home's controllers (034) ask for the same focus moves, page switch and focus notice
        // under other names than the view controller takes them (its FocusToSideBar, FocusToPage,
        // ShowPage, NotifyFocusModel, with the same arguments): one event each.
        FocusChangeRequest = FocusToSideBar,
        SIDEBAR_FOCUS = FocusToSideBar,
        SetFocusToSideBar = FocusToSideBar,
        FocusRequest = FocusToPage,
        MOVING_FOCUS = FocusToPage,
        SetFocusToPage = FocusToPage,
        // The sidebar's hide (Right on a category, Back or Home on the sidebar) hands the focus to the page.
        HideClicked = FocusToPage,
        SelectRequest = ShowPage,
        GoToCategoryId = ShowPage,
        TILE_FOCUST = FocusToPage,
        // A key's focus move to a tile (the key's name and the tile's id).
        MOVE_TO_TILE_BY_KEY = OnKeyEvent,
        FocusChangeSucceeded = NotifyFocusModel,
        // The PC-on-screen names (045's focus positions, 210's header) for the same focus move into
        // the page: the focus enters it from the side (param1 default focus, param2 the tile) /
        // goes to the tile given (param1 false, param2 the tile).
        REQUEST_SIDE_FOCUS_IN = FocusToPage,
        FOCUS_CHANGE = FocusToPage,
    }

    /// <summary>What a Back view event is for (its second argument).</summary>
    public enum ViewAction
    {
        GoToFTE,
    }

    /// <summary>A view or controller that takes the home's view events; true when it handled the event (the others are not asked).</summary>
    public interface IViewListener
    {
        bool OnViewEvent(ViewEvent e, ViewEventArgs args);
    }
}
