/*
 * Argument values of EnableAudioTalkback: None 0, Enable 1, Disable 2.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerAudioTalkbackEnableType
    {
        None,
        Enable,
        Disable,
    }
}
