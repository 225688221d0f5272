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
