/*
 * Exposes Tizen logging as static delegates named by level, each taking a message object and the
 * tag PHOTO by default. The caller-info attributes on the delegate type fill in file, member and
 * line at each call site, so the log shows where each call came from.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen;

namespace PhotoCommonLCC
{
    public class LOG
    {
        public delegate void DelegateLog(object errText, string tag = "PHOTO", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);

        /// <summary>
        /// Writes the running assembly's version under the PHOTO tag, calling Tizen.Log directly
        /// rather than through the delegates.
        /// </summary>
        public static void PhotoCommonVersion()
        {
           System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
           System.Version assemblyVersion = assembly.GetName().Version;
           
           Tizen.Log.Info("PHOTO", "PhotoCommon Version:" + assemblyVersion.ToString());
	    }

        /// <summary>
        /// A null message is passed on as null through ?.; the fields are public and not readonly,
        /// so any of them can be replaced with another handler.
        /// </summary>
        public static DelegateLog I = delegate (object str, string tag, string file,
        string func, int line) {Tizen.Log.Info(tag, str?.ToString(), file, func, line); };
        public static DelegateLog W = delegate (object str, string tag, string file, 
        string func, int line) { Tizen.Log.Warn(tag, str?.ToString(), file, func, line); };
        public static DelegateLog D = delegate (object str, string tag, string file, 
        string func, int line) {Tizen.Log.Debug(tag, str?.ToString(), file, func, line); };
        /// <summary>
        /// E and F write through Tizen.InternalLog; the other levels use Tizen.Log.
        /// </summary>
        public static DelegateLog E = delegate (object str, string tag, string file, 
        string func, int line) { Tizen.InternalLog.Error(tag, str?.ToString(), file, func, line);};
        public static DelegateLog F = delegate (object str, string tag, string file, 
        string func, int line) { Tizen.InternalLog.Fatal(tag, str?.ToString(), file, func, line);};
        public static DelegateLog V = delegate (object str, string tag, string file, 
        string func, int line) { Tizen.Log.Verbose(tag, str?.ToString(), file, func, line);};
    }
}
