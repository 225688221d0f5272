/*
 * The numbers 1 and 0 for native flags typed int, such as SetAudioMute.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    internal static class IoTPlayerConstants
    {
        internal const int TRUE = 1;
        internal const int FALSE = 0;
    }
}
