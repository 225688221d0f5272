/*
 * Formats the current local time as a sortable string ending with its UTC offset.
 */
using System;

namespace Com.Quavilor.TV.CLServerConnection.Internal
{
    internal class TimeUtil
    {
        public static string GetLocalTime()
        {
            return System.DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K");
        }
    }
}
