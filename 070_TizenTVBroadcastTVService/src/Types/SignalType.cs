namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// The signals of the TV service that a client can subscribe to.
    /// </summary>
    public enum SignalType
    {
        SignalScanDone,
        SignalDbUpdated,
        SignalMiscEvent,
        SignalSiDynamicUpdate,
        SignalTerminated,
        SIGNAL_ANTENNATYPE_CHANGED,
        SIGNAL_SOURCE_CHANGE_COMPLETED,
    }
}
