// Stand-in for the platform's log (dlog): prints level, tag and message to standard error.
using System;
using System.Runtime.CompilerServices;

namespace Tizen
{
    public static class Log
    {
        static readonly object gate = new object();

        static void Print(char level, string tag, string message)
        {
            lock (gate)
            {
                Console.Error.WriteLine(level + "/" + tag + ": " + message);
            }
        }

        /// <summary>
        /// The file, function and line arguments are ignored here, whereas the platform log writes
        /// them to dlog ahead of the message.
        /// </summary>
        public static void Verbose(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Print('V', tag, message);
        public static void Debug(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Print('D', tag, message);
        public static void Info(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Print('I', tag, message);
        public static void Warn(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Print('W', tag, message);
        public static void Error(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Print('E', tag, message);
        public static void Fatal(string tag, string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => Print('F', tag, message);
    }
}
