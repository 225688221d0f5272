/*
 * Pause choices: plain pause (0), or pause that also releases resources (1).
 */
namespace Tizen.TV.Service.IoTPlayer
{
    public enum IoTPlayerPauseMethod
    {
        Pause,
        Pause_and_release_resources,
    }
}
