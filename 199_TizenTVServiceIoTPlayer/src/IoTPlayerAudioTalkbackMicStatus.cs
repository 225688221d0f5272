/*
 * Mic states numbered 0 to 4, with Max last, plus alias names sharing their values.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerAudioTalkbackMicStatus
    {
        None,
        Started,
        Paused,
        Stopped,
        Max,
        // Names the IoT apps (071, 087) use.
        Enabled = Started,
        Disabled = Stopped,
        Invalid = None
    }
}
