using System.Runtime.CompilerServices;
using Tizen;

namespace VoiceMusic
{
    /// <summary>
    /// The tag every VoiceMusic log line carries (Dbg.APP_TAG), under the names the files use.
    /// </summary>
    static class Globals
    {
        public const string LogTag = Dbg.APP_TAG;
        public const string Tag = Dbg.APP_TAG;
    }

    static class LogTag
    {
        public const string TAG = Dbg.APP_TAG;
    }

    static class Main
    {
        public const string LogTag = Dbg.APP_TAG;
    }

    static class TAG
    {
        public const string VOICEMUSIC = Dbg.APP_TAG;
    }

    static class UIDef
    {
        public const string LOG_TAG = Dbg.APP_TAG;
    }

    static class Tags
    {
        public const string Tag = Dbg.APP_TAG;
    }

    /// <summary>The id the performance trace values go under (the app's traces use 0).</summary>
    static class PerfTracer
    {
        public const int Id = 0;
    }

    /// <summary>This app, as the platform runs it.</summary>
    static class Info
    {
        public static string AppId => Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
    }

    /// <summary>
    /// The app's log: a line under a tag of its own, or under the app's tag (Dbg.APP_TAG) when only
    /// the text is given.
    /// </summary>
    static class Log
    {
        public static void Debug(string message) => Tizen.Log.Debug(Dbg.APP_TAG, message);
        public static void Debug(string tag, string message) => Tizen.Log.Debug(tag, message);
        public static void Info(string message) => Tizen.Log.Info(Dbg.APP_TAG, message);
        public static void Info(string tag, string message) => Tizen.Log.Info(tag, message);
        public static void Warn(string message) => Tizen.Log.Warn(Dbg.APP_TAG, message);
        public static void Warn(string tag, string message) => Tizen.Log.Warn(tag, message);
        public static void Error(string message) => Tizen.Log.Error(Dbg.APP_TAG, message);
        public static void Error(string tag, string message) => Tizen.Log.Error(tag, message);
    }

    /// <summary>The TV mode classes' log: the text under the app's tag, with the calling member.</summary>
    static class VLog
    {
        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => InternalLog.Info(Dbg.APP_TAG, message, file, func, line);

        public static void Warn(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => InternalLog.Warn(Dbg.APP_TAG, message, file, func, line);

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => InternalLog.Error(Dbg.APP_TAG, message, file, func, line);
    }
}
