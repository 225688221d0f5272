using System.IO;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Broadcast.TVService
{
    /// <summary>
    /// The library's log: each line goes to the platform log under one tag, prefixed with the
    /// class file and member that wrote it.
    /// </summary>
    internal static class Logger
    {
        private const string LogTag = "TVS_API";

        private static string Prefix(string file, string member)
        {
            string name = Path.GetFileNameWithoutExtension(file ?? "");
            return name + "." + member + ": ";
        }

        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "")
        {
            global::Tizen.Log.Debug(LogTag, Prefix(file, member) + message);
        }

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "")
        {
            global::Tizen.Log.Info(LogTag, Prefix(file, member) + message);
        }

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string member = "")
        {
            global::Tizen.Log.Error(LogTag, Prefix(file, member) + message);
        }
    }
}
