/*
 * Talkback support flag values: NotSupport is 0, Support is 1.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerAudioTalkbackSupportType
    {
        NotSupport,
        Support,
    }
}
