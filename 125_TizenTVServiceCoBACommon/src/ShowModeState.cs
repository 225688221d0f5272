namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>How much of the home is on the screen: none of it, a part over the running app, or all of it.</summary>
    public enum ShowModeState
    {
        None,
        Partial,
        Full,
        // Names the Edenview home (034) uses (GetShowModeState never gives them).
        SMode,
        OnWithVideo,
        ShownWithRecentApp,
        ShownAsLP,
        // Names the Edenview plug-in (116) uses: the home over a still video (GetShowModeState
        // never gives it) and the whole home.
        STATIC_VIDEO_PLAYBACK,
        FULL = Full,
    }
}
