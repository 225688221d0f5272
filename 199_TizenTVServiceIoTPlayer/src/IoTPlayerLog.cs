/*
 * Tag that IoTPlayerErrorFactory passes to Log.Error, grouping this library's log lines.
 */
namespace Tizen.TV.Service.IoTPlayer
{
    internal static class IoTPlayerLog
    {
        internal const string LogTag = "CSAPI_IOT_PLAYER";
    }
}
