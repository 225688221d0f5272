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
        // The focus goes to the tile given (the PC-on-screen header, 210).
        FOCUS_CHANGE,
        FocusActionBar,
        FocusChangeRequest,
        FocusChangeSucceeded,
        FocusChanged,
        FocusCurrent,
        FocusGained,
        FocusHome,
        FocusMoved,
        FocusRequest,
        FocusStateChanged,
        FocusToPage,
        FocusToPartialUI,
        FocusToSideBar,
        FocusToSystem,
        FpsUnlock,
        GoToCategoryId,
        HIDE_CALLBACK,
        HIDE_EXTENDED_MENU_REQUIRE,
        HIDE_PREVIEW_REQUIRE,
        HideClicked,
        HideLoading,
        HomeClosed,
        LAUNCHER_MOVE_MODE_CHANGED,
        LayerGainFocus,
        MENU_CREATE,
        MENU_RETURN,
        MOVE_TO_TILE_BY_KEY,
        MOVING_FOCUS,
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
        REQUEST_SIDE_FOCUS_IN,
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
        SIDEBAR_FOCUS,
        SWITCH_PAGE,
        SelectRequest,
        SetFocusToPage,
        SetFocusToSideBar,
        SetPageInitState,
        ShowLoading,
        ShowOnSelectLoading,
        ShowPage,
        SwitchMoveMode,
        SwitchingFocusRequested,
        TAG_RELOAD_ITEMS,
        TILE_AUTOPLAY_PLAY,
        TILE_FOCUST,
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
