/*
 * Holds the shared log tag and the directory paths the checker uses to tell framework and system
 * libraries apart from app ones. Most paths are fixed. GetFXPath replaces the two framework paths
 * with values read from Vconf keys when those keys hold a non-blank string, so it must run before
 * anything reads TizenFxPath or TizenFxTvPath. The DotnetPolicyChecker constructor calls it first,
 * before WhiteListManager scans those directories.
 */
namespace DotnetPolicyChecker
{
    using System;
    using Tizen;
    using Tizen.TV.System;

    /// <summary>
    /// Class of data made by <c>ComData</c> in DotnetPolicyChecker namespace which will handle messages.
    /// </summary>
    internal class ComData
    {
        /// <summary>
        /// This variable is filterKey <c>LogTag</c> field of the inner class <c>Tizen.Log</c>.
        /// </summary>
        internal static readonly string LogTag = "DotnetPolicyChecker";

        /// <summary>
        /// The path where tizen .Net TV framework libraries are stored exists.
        /// </summary>
        internal static string TizenFxTvPath = "/usr/share/dotnet.tizen/framework/";

        /// <summary>
        /// The path where tizen .Net framework libraries are stored exists.
        /// </summary>
        internal static string TizenFxPath = "/usr/share/dotnet.tizen/framework/";

        /// <summary>
        /// The path where system(mscorlib) dll file are stored exists.
        /// </summary>
        internal static string SystemDllPath = "/usr/share/dotnet/shared/Microsoft.NETCore.App/";

        /// <summary>
        /// The path where tizen .Net application libraries are stored exists.
        /// </summary>
        internal static string AppPath = "/usr/apps/com.quavilor.tv.dotnet-policy-checker/";

        /// <summary>
        /// The path where system so file are stored exists.
        /// </summary>
        internal static string SystemSoPath = "/usr/lib/";

        //For TV Dynamic Dotnet TizenFX Path
        internal static void GetFXPath()
        {
            // Each key is read on its own, so one path may be overridden while the other keeps its
            // default value.
            const string DotnetFxTvKey = "db/dotnet-tv/tizen_api_path";
            const string DotnetFxKey = "db/dotnet/tizen_api_path";

            SetPathFromVconf(ref TizenFxTvPath, DotnetFxTvKey);
            Log.Info(LogTag, "Tizen FX TV Path : " + TizenFxTvPath);
            SetPathFromVconf(ref TizenFxPath, DotnetFxKey);
            Log.Info(LogTag, "Tizen FX Path : " + TizenFxPath);
        }

        /// <summary>
        /// Leaves path unchanged when the value is blank or the read throws one of the two caught
        /// exceptions. Otherwise it stores the value with a trailing slash added, so a read of
        /// "/opt/fx" becomes "/opt/fx/" and later prefix tests against this path end at a directory
        /// boundary.
        /// </summary>
        private static void SetPathFromVconf(ref string path, string key)
        {
            try
            {
                string pathFromVconf = Vconf.GetString(key);

                if (!String.IsNullOrWhiteSpace(pathFromVconf))
                {
                    path = pathFromVconf;

                    if (!path.EndsWith("/"))
                    {
                        path += "/";
                    }
                }
            }
            catch (System.ArgumentNullException e)
            {
                // Other exception types from Vconf.GetString are not caught here and propagate to
                // the caller of GetFXPath.
                Log.Info(LogTag, "Vconf Error for " + key + " - " + e.Message);
            }
            catch (System.MethodAccessException e)
            {
                Log.Info(LogTag, "Vconf Error for " + key + " - " + e.Message);
            }
        }
    }
}
