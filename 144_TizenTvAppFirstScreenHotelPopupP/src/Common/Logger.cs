/*
 * Thin wrapper over Tizen.Log that writes every message under the fixed tag "HPA" at debug, info,
 * error or fatal level. It also passes along the caller's file, member and line, which are filled
 * in at each call site through the caller-info attributes.
 */
using System;
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    internal static class Logger
    {
        private const string strTag = "HPA";

        /// <summary>
        /// Callers should pass only the message, because supplying the optional arguments would
        /// overwrite the recorded source location.
        /// </summary>
        internal static void Debug(string strMessage,
            [CallerFilePath] string strSourceFilePath = "",
            [CallerMemberName] string strMemberName = "",
            [CallerLineNumber] int iSourceLineNumber = 0)
        {
            Tizen.Log.Debug(strTag, strMessage, strSourceFilePath, strMemberName, iSourceLineNumber);
        }

        internal static void Error(string strMessage,
            [CallerFilePath] string strSourceFilePath = "",
            [CallerMemberName] string strMemberName = "",
            [CallerLineNumber] int iSourceLineNumber = 0)
        {
            Tizen.Log.Error(strTag, strMessage, strSourceFilePath, strMemberName, iSourceLineNumber);
        }

        internal static void Info(string strMessage,
            [CallerFilePath] string strSourceFilePath = "",
            [CallerMemberName] string strMemberName = "",
            [CallerLineNumber] int iSourceLineNumber = 0)
        {
            Tizen.Log.Info(strTag, strMessage, strSourceFilePath, strMemberName, iSourceLineNumber);
        }

        internal static void Fatal(string strMessage,
            [CallerFilePath] string strSourceFilePath = "",
            [CallerMemberName] string strMemberName = "",
            [CallerLineNumber] int iSourceLineNumber = 0)
        {
            Tizen.Log.Fatal(strTag, strMessage, strSourceFilePath, strMemberName, iSourceLineNumber);
        }

        /// <summary>
        /// Logs only the exception's stack trace at error level, not its message or type. An
        /// exception that was never thrown has a null StackTrace.
        /// </summary>
        internal static void Exception(Exception e,
            [CallerFilePath] string strSourceFilePath = "",
            [CallerMemberName] string strMemberName = "",
            [CallerLineNumber] int iSourceLineNumber = 0)
        {
            Tizen.Log.Error(strTag, e.StackTrace, strSourceFilePath, strMemberName, iSourceLineNumber);
        }
    }
}
