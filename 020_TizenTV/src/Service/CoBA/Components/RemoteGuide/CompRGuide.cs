/*
 * Supplies helpers for the remote guide component. A logger prefixes every message with a
 * REMOTEGUIDE tag and forwards the caller's member, file and line to FSLogger. A launcher starts
 * the remote guide app and can then pause the host through the BPI factory.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Tv.App.CoBA.Components.RGuide;

using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Components.RemoteGuide
{
    public class Defines
    {
    }
    public class Logger
    {
        /// <summary>
        /// The caller-info attributes make the compiler fill func, file and line at each call site,
        /// so callers pass only the message.
        /// </summary>
        public static void Debug(string message, [global::System.Runtime.CompilerServices.CallerMemberName] string func = "", [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            FSLogger.Debug("REMOTEGUIDE: " + message, func, file, line);
        }
        public static void Error(string message, [global::System.Runtime.CompilerServices.CallerMemberName] string func = "", [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            FSLogger.Error("REMOTEGUIDE: " + message, func, file, line);
        }
        public static void Info(string message, [global::System.Runtime.CompilerServices.CallerMemberName] string func = "", [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            FSLogger.Info("REMOTEGUIDE: " + message, func, file, line);
        }
    }

    public class WrapperLauncher
    {
        public static readonly string REMOTE_GUIDE_PACKAGEID = "com.quavilor.tv.remoteguide";

        /// <summary>
        /// isPause defaults to true, so a call with no arguments launches the app and then pauses
        /// the BPI instance.
        /// </summary>
        public static void LaunchApp(bool isPause = true)
        {
            // No app-control data is passed here, unlike CompRemoteGuide.OnSelected, which sends
            // the calling package's name.
            AppLauncher.LaunchApp(REMOTE_GUIDE_PACKAGEID, null, false);
            if (isPause)
            {
                // Pause is requested only after the launch call has returned.
                BPIFactory.GetInstance().Pause();
            }
        }
    }
}
