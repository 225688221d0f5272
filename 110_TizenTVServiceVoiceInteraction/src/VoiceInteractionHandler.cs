namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// The state an app reports to the voice service when it asks (see VoiceInteractionHandler).
    /// </summary>
    public enum VoiceApplicationState
    {
        None,
        Running,
        Paused,
    }

    /// <summary>
    /// An app's handler for the voice service: the service asks it for the app's state
    /// (ApplicationState, answered by the app's AppState()).
    /// </summary>
    public abstract class VoiceInteractionHandler
    {
        protected VoiceInteractionHandler()
        {
        }

        /// <summary>The state the voice service is told.</summary>
        public VoiceApplicationState ApplicationState => AppState();

        protected abstract VoiceApplicationState AppState();
    }
}
