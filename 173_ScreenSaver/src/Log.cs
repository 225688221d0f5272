/*
 * Wraps Tizen internal logging in four delegates, one per level, each tagged with a fixed tag by
 * default.
 */
using System;
using System.Runtime.CompilerServices;

namespace ScreenSaver
{
    public class Log
    {
        const string LOG_TAG = "GLScreenSaver";
        public static ContentLog I = (errText, tag, file, func, line) => Tizen.InternalLog.Info(tag, (string)errText, file, func, line);
        public static ContentLog W = (errText, tag, file, func, line) => Tizen.InternalLog.Warn(tag, (string)errText, file, func, line);
        public static ContentLog D = (errText, tag, file, func, line) => Tizen.InternalLog.Debug(tag, (string)errText, file, func, line);
        public static ContentLog E = (errText, tag, file, func, line) => Tizen.InternalLog.Error(tag, (string)errText, file, func, line);
        /// <summary>
        /// Caller attributes on the delegate parameters make the compiler fill in the file, member
        /// and line at each call such as Log.E("x"). The message is cast to string rather than
        /// converted.
        /// </summary>
        public delegate void ContentLog(Object errText, string tag = LOG_TAG, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
    }
}
