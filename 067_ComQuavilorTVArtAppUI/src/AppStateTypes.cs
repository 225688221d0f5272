namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// App states for Resume and Pause.
    /// </summary>
#pragma warning restore SA1203 // Constants should appear before fields
    internal enum AppStateTypes
    {
        /// <summary>
        /// App will be in none state.
        /// </summary>
        None = -1,

        /// <summary>
        /// App will be Hide.
        /// </summary>
        Hide,

        /// <summary>
        /// App will be Show.
        /// </summary>
        Show
    }
}
