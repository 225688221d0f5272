/*
 * Static helpers for printing long text to the log, for a custom integer lookup reported through a
 * success flag, and for an http prefix test.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class CommonFunction
    {
        public static void PrintfLongStr(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            // Example: 300 characters are logged as slices of 145, 145 and 10. The last slice
            // shrinks so that Substring never reads past the end.
            int limit = 145;
            FSLogger.ErrorC("start~");
            for (int i = 0; i < str.Length;)
            {
                if (i + limit >= str.Length)
                {
                    limit = str.Length - i;
                }

                FSLogger.ErrorC(str.Substring(i, limit));
                i += limit;
            }
            FSLogger.ErrorC("end~");
        }

        public static bool GeCustomtInt(string key, out int value)
        {
            value = 0;
            try
            {
                value = system_info.GetCustomInt(key);
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC(e.Message);
                // On failure value stays 0 and false is returned, so callers must check the result
                // before using value.
                return false;
            }
            return true;
        }

        public static bool StringStartWithHttp(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            return str.StartsWith("http");
        }
    }
}
