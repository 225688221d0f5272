namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Types of exit.
    /// </summary>
    public enum ExitType
    {
        /// <summary>
        /// ExitType will be DefaultFocus.
        /// </summary>
        DefaultFocus,

        /// <summary>
        /// ExitType will be LastSource.
        /// </summary>
        LastSource,

        /// <summary>
        /// ExitType will be LastFocus.
        /// </summary>
        LastFocus,

        /// <summary>
        /// ExitType will be ForceLowerWindow.
        /// </summary>
        ForceLowerWindow,

        /// <summary>
        /// ExitType will be MediaHome.
        /// </summary>
        MediaHome
    }
}
