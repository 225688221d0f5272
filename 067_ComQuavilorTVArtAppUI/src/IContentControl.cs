namespace Com.Quavilor.TV.ArtApp.UI
{
    using DM = Com.Quavilor.TV.ArtApp.DataManagement;

    /// <summary>
    /// Manages the Content app and screen saver.
    /// </summary>
    public interface IContentControl
    {
        /// <summary>
        /// Launches full screen of the Content.
        /// </summary>
        /// <param name="info">Request to full screen.</param>
        /// <returns>Operation requested was successful or not.</returns>
        bool Launch(DM.RequestFullScreen info);

        /// <summary>
        /// Terminates full screen of the Content.
        /// </summary>
        /// <param name="info">Request to full screen.</param>
        /// <returns>Operation requested was successful or not.</returns>
        bool Terminate(DM.RequestFullScreen info);

        /// <summary>
        /// Uninstalls the Content.
        /// </summary>
        /// <param name="content">Content to uninstall.</param>
        /// <returns>Operation requested was successful or not.</returns>
        bool Uninstall(DM.Content content);

        /// <summary>
        /// Sets the Content info including event type.
        /// </summary>
        /// <param name="eventType">Event type to be set.</param>
        /// <param name="param">Parameters to be set.</param>
        /// <returns>Operation requested was successful or not.</returns>
        bool SetEvent(DM.ContentEventTypes eventType, object param);

        /// <summary>
        /// Enters the Text To Speech mode.
        /// </summary>
        /// <param name="type">Type of full screen to be requested.</param>
        void EnterTTS(DM.RequestFullScreenType type);
    }
}
