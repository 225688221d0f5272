using System.Runtime.CompilerServices;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Logging written after the text or the level: <c>"text".Log()</c> (info), <c>"text".E()</c>
    /// (error) and <c>ArtLog.E.Log("text")</c> (the given level). The caller's member, file and line
    /// go on to the log as with a direct ArtLog call.
    /// </summary>
    internal static class ArtLogExtensions
    {
        public static void Log(this string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            ArtLog.I(message, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void E(this string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            ArtLog.E(message, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Log(this ArtLog.Log log, string message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            log(message, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
