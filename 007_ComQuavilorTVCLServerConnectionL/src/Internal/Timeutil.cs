/*
 * Returns the current local time with its UTC offset, formatted as yyyy-MM-ddTHH:mm:ss.
 */
using System;
namespace Com.Quavilor.TV.CLServerConnectionLCC.Internal
{
    class TimeUtil
    {
        public static string GetLocalTime()
        {
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K");
        }
    }
}
