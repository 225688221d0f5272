namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>The state of a home video tile's source, as HomeVideoController reports it to its view.</summary>
    internal enum HomeVideoSourceState
    {
        None,
        Setting,
        SignalOk,
        NoSignal,
        NoSignalWithLoading,
        AudioChannel,
        NotSupport,
        Update,
    }

    /// <summary>What the view does with the video on its media component: show it (setMedia) or take it away (clearMedia).</summary>
    internal enum MediaControlType
    {
        setMedia,
        clearMedia,
    }

    /// <summary>How a home video tile's action data is played (its extension's action_type).</summary>
    internal enum ActionType
    {
        Unknown,
        TunnerRequest,
        MbrRequest,
        HttpRequest,
    }

    /// <summary>HomeVideoController asks its view to show or clear the video.</summary>
    internal delegate void VideoControlCallback(MediaControlType control, bool audioOnly);

    /// <summary>HomeVideoController tells its view the source's new state.</summary>
    internal delegate void HomeVideoSourceStateChanged(HomeVideoSourceState state);
}
