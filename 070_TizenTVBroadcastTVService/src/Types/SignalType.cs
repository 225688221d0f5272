namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The signals of the TV service that a client can subscribe to.
    /// </summary>
    public enum SignalType
    {
    }
}
