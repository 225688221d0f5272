/*
 * Static logging front end: each delegate forwards to a Tizen log call under the shared logTag.
 * The compiler fills in the caller's file, member and line at each call site, so calls pass at
 * most a message.
 */
using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.SoundWallApp
{
    internal class Logger
    {
        /// <summary>
        /// Changes the tag for all later calls, since every delegate reads logTag each time it
        /// runs.
        /// </summary>
        public static void SetLogTag(string inputTag)
        {
            logTag = inputTag;
        }

        public static string logTag = "MusicFlex";

        public delegate void LogDel(string msg = "", [CallerFilePath] string file = "",
            [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        public static LogDel Info = (msg, file, func, line) => Tizen.Log.Info(logTag, msg, file, func, line);
        public static LogDel Warn = (msg, file, func, line) => Tizen.Log.Warn(logTag, msg, file, func, line);
        public static LogDel Debug = (msg, file, func, line) => Tizen.Log.Error(logTag, msg, file, func, line);
        public static LogDel Error = (msg, file, func, line) => Tizen.InternalLog.Error(logTag, msg, file, func, line);
        public static LogDel Fatal = (msg, file, func, line) => Tizen.InternalLog.Fatal(logTag, msg, file, func, line);
        public static LogDel Verbose = (msg, file, func, line) => Tizen.Log.Verbose(logTag, msg, file, func, line);
    }
}
