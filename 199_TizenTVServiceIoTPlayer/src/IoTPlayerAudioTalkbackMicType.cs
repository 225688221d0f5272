namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// Values run from 0 to 3 in declaration order, with Max last.
    /// </summary>
    public enum IoTPlayerAudioTalkbackMicType
    {
        None,
        BT_RC,
        Farfield,
        Max,
        // Names the IoT apps (071, 087) use.
        Default = None
    }
}
