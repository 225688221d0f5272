/*
 * Sends the quick editor's log lines to the Tizen platform log under one fixed tag, at the level
 * the method name gives, with the caller's file, member and line filled in by the compiler through
 * the caller-info attributes.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>The quick editor's log (tag "HQE"); callers pass only the message.</summary>
    internal static class Logger
    {
        private const string strTag = "HQE";

        /// <summary>
        /// Callers leave file, func and line out: the compiler then puts in the call site, so each
        /// line points at the caller and not at this wrapper.
        /// </summary>
        internal static void Debug(string strMessage, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Debug(strTag, strMessage, file, func, line);

        internal static void Info(string strMessage, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(strTag, strMessage, file, func, line);

        internal static void Error(string strMessage, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(strTag, strMessage, file, func, line);

        internal static void Fatal(string strMessage, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Fatal(strTag, strMessage, file, func, line);

        /// <summary>
        /// One error-level line holds the type name, the message and the stack trace; inner
        /// exceptions are not written out.
        /// </summary>
        internal static void Exception(Exception e, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(strTag, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, file, func, line);
    }
}
