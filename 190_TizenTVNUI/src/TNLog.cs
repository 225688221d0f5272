/*
 * Writes the TV NUI controls' messages to the Tizen log at info, debug or error level, all under
 * one tag.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.NUI
{
    /// <summary>The TV NUI controls' log, under the tag "TVNUI".</summary>
    internal static class TNLog
    {
        const string Tag = "TVNUI";

        /// <summary>
        /// The compiler fills file, func and line from the call site, so callers pass only the
        /// message and each entry points to where it was logged.
        /// </summary>
        public static void I(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag, message, file, func, line);

        public static void D(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Debug(Tag, message, file, func, line);

        public static void E(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(Tag, message, file, func, line);
    }
}
