namespace Tizen.TV.Service.IoTPlayer
{
    /// <summary>
    /// Values run from 0 to 4 in declaration order, with Max last.
    /// </summary>
    public enum IoTPlayerAudioTalkbackMicStatus
    {
        None,
        Started,
        Paused,
        Stopped,
        Max,
    }
}
