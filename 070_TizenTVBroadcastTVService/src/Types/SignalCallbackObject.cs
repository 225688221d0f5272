namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Receives the signals that were subscribed to, with the user data given at subscription.
    /// </summary>
    public class SignalCallbackObject
    {
        public virtual void OnSignal(SignalType signalType, Profile profile, ushort screenId, byte[] signalData, object userData)
        {
        }
    }
}
