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
        // The signals the quick-settings components (011, 013) follow: picture calibration done,
        // the source's information changed, the picture size, the sound mode and the external
        // sound output changed.
        AIPQ_PICTURE_CALIBRATION_COMPLETED,
        SOURCE_INFO_CHANGED,
        Picturesize,
        SoundModeSettingInformationCoba,
        ExternalSoundoutput,
        // The data (broadcast standard) signal the screen-ratio component (022) follows.
        DATA_STANDART,
        // The name the art app (067) uses: the broadcast time was updated.
        SIGNALING_TIME_UPDATED,
        // The name the contents browser (055) waits for the end of a channel search by.
        SignalSearchChannelDone = SignalScanDone,
        // The name the live-TV PIG layers (035) use.
        SignalSystemTimeUpdated = SIGNALING_TIME_UPDATED,
        // The signals the live-TV recent PIG (035) follows: the channel left (no channel), the
        // service list cached, every DVB service cleared, the channel table updated (the
        // database's update), a channel unlocked.
        ChannelOut,
        ServiceListCachingDone,
        ClearDvbServicesAll,
        ChannelUnlocked,
        ChannelTableUpdated = SignalDbUpdated,
        // The signals the home's video tile (116) follows while it previews a channel: the TV
        // window's service changed, the broadcast's interactive-app table, an ATSC 3.0 emergency
        // alert and an ATSC 3.0 service lock.
        TVW_SERVICE_EVENT = ChannelUnlocked + 1,
        TVW_AIT_EVENT,
        ATSC30_EA_EVENT,
        ATSC30_SERVICE_LOCK_EVENT,
    }
}
