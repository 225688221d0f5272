/*
 * Exposes the app's log levels as static delegates, each a lambda that forwards its message and
 * call-site details to the matching FSLogger method. Exception takes an exception instead of text.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class ArtLog
    {
        /// <summary>
        /// The Caller attributes on these delegate parameters make the compiler fill in the calling
        /// member, file and line when a call such as ArtLog.E("text") leaves them out, so each
        /// entry points at the caller and not at this class.
        /// </summary>
        public delegate void Log(string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        public delegate void ExceptionLog(Exception e, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);

        public static Log I = (message, memberName, sourceFilePath, sourceLineNumber) =>
                { FSLogger.Info(message, memberName, sourceFilePath, sourceLineNumber); };

        public static Log D = (message, memberName, sourceFilePath, sourceLineNumber) =>
                { FSLogger.Debug(message, memberName, sourceFilePath, sourceLineNumber); };

        public static Log W = (message, memberName, sourceFilePath, sourceLineNumber) =>
                { FSLogger.Warning(message, memberName, sourceFilePath, sourceLineNumber); };

        public static Log E = (message, memberName, sourceFilePath, sourceLineNumber) =>
                { FSLogger.Error(message, memberName, sourceFilePath, sourceLineNumber); };

        public static Log C = (message, memberName, sourceFilePath, sourardLineNumber) =>
                { FSLogger.CheckTime(message, memberName, sourceFilePath, sourardLineNumber); };

        public static ExceptionLog Exception = (e, memberName, sourceFilePath, sourceLineNumber) =>
                { FSLogger.Exception(e, memberName, sourceFilePath, sourceLineNumber); };
    }
}
