namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// None (0) comes before Null (1); Null is a player state, not an absent value.
    /// </summary>
    public enum IoTPlayerState
    {
        None,
        Null,           /** IoT Player is in null */
        Prepared,       /** IoT Player is in prepared state */
        Connected,      /** IoT Player is in connected state */
        Playing,        /** IoT Player is in playing state */
        Paused,         /** IoT Player is in paused state */
        Disconnected,
        // Names the IoT apps (071, 087) use.
        Ready,
        Error
    }
}
