using Tizen.NUI;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    /**
     * @brief self event.
     */
    public enum PSEvent
    {
        OnLocaleChanged = 0,	// param : NULL
        OnResume,			// param : NULL
        OnPaused,			// param : NULL
        OnTerminate,			// param : NULL

        /// <summary>
        /// Parameter types listed here are the contract each listener casts to.
        /// </summary>
        ClickItem,			// param : ?. weather, number
        ClickMenuItem,			// param : ?. weather, number
        MouseDisalbe,			// param : bool. weather, number
        MouseAble,			// param : bool. weather, number
        HeaderMouseDisalbe,		// param : bool. weather
        // param : bool isScrollToTop only in PSHeaderToSource mode(HeaderType.Source).
        FocusToHeader,
        SetFocusToSource,		// param is string.
        SetFocusToWabApp,		// param is string.
        FocusToListTile,
        FocusMoveHeader,		//param : NULL, 

        UpdateIcon,

        // The names the workspace components (018, CompPConScreen) give the life-cycle events.
        ON_RESUME = OnResume,
        ON_PAUSE = OnPaused,
        ON_TERMINATE = OnTerminate,
        // Sent by 018: the sign-in state changed (param : NULL), focus back to the category after
        // a failed PC connection (param : NULL), a tile's launch request sent / answered (param : NULL).
        LOGIN_STATE_CHANGE,
        FOCUS_AFTER_CATEGORY_SELECT,
        EVENTID_ORIGINTEXTSENT,
        EVENTID_ORIGINTEXTSHOT,

        // The events the PC-on-screen plug-in (210) sends and listens to (param : the entity for
        // the tile events, else NULL).
        PS_EVENT_WORKMODE_BOOKMARKADD_TOUCH,
        FULLHOME_TILE_SELECTED,
        AGENT_START_NOTI,
        UI_ENABLE,
        UI_DISABLE,
        GAS_LIST_INFORM_CHANGE_NOTI,
        GAS_SENDCALLPC_INFORM_NOTI,
        GAS_INFORM_DEVICE_JOIN_NOTI,
        ADD_FACTORY_ICON,
        SET_SATTING_ON,
        SET_EDIT_ON,
        SET_EDIT_OFF,
        IMAGETILE_FOCUSED,
        IMAGETILE_UNFOCUSED,
        IMAGETILE_SELECTED,
        PS_EVENT_TAB_CHANGE_FOCUS_TO_PAGE,
        PS_EVENT_PROFILE_PIN,
        PS_EVENT_UPDATE_FOCUS_FROM_KEY,
        PS_EVENT_HEADER_CHANGE_FOCUS_MOUSE_EVENT_ABLE,
        PS_EVENT_HEADER_CHANGE_FOCUS_MOUSE_EVENT_DISABLE,
        PS_EVENT_GUIDE_INFOMATION_DISPLAYED,
        PS_EVENT_GUIDE_INFOMATION_HIDDEN,
        PS_EVENT_GUIDE_INFOMATION_LAST_FOCUS,
        PS_EVENT_UPDATE_SIGNIN_STATUS,

        // The events the PC-on-screen presentation (045) sends and listens to (param : NULL).
        START_OTHER_APP,
        END_OTHER_APP,
        END_CONTENT,
        ShowWindow,
        HideWindow,
        LanguageChanged,
        FocusChanged,
        FinishScreenChanged,
        FocusOnSignageIcon,
        FocusOnWorkspacesIcon,
        WelcomeTileKeyDown,
        WidgetHideAllConfirmBoxes,
        WidgetReleaseAllConfirmBoxes,
        PS_EVENT_CHANGE_CONTENT,
        PSEventKeywordPCONForceUpdate,
        PSEventKeywordPCONMediaMenuDisplayed,
        PSEventKeywordPCONMediaMenuClosed,
        // The first screen's (008) name of LanguageChanged: the views redraw their texts.
        PS_EVENT_RE_DRAW = LanguageChanged,
    }

    /**
     * @brief self event listener.
     */
    public interface IPSEventChanged
    {
        /// <summary>
        /// Receives each PSEvent together with its args; args follow the per-event notes above.
        /// </summary>
        bool OnPSEventChanged(PSEvent e, PSEventArgs args);
    }

    /**
     * @brief self source event listener.
     */
    public interface IPSSourceChanged
    {
        // param is List of sources.
        void OnSourceListUpdated( PSSourceListChangedEventArgs args );
    }
}
