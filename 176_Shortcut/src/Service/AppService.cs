using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Shortcut.Service
{
    /// <summary>
    /// The apps the overlay looks at or starts: the ambient app (the overlay does not show over
    /// it), the TV viewer (whether it is the app in front; launching it, to a channel) and the apps
    /// of the app row (e-manual, settings, teletext / mix).
    /// </summary>
    static class AppService
    {
        public static readonly string TvViewerAppId = "org.tizen.tv-viewer";
        public static readonly string AmbientAppId = "com.quavilor.tv.ambient-support";
        public static readonly string EManualAppId = "org.tizen.emanual-app";
        public static readonly string MenuAppId = "org.tizen.menu";

        /// <summary>Whether the ambient app runs.</summary>
        public static bool CheckAmbient()
        {
            try
            {
                return ApplicationManager.IsRunning(AmbientAppId);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                return false;
            }
        }

        /// <summary>Whether the TV viewer is the app in front (the full-screen app the overlay came over).</summary>
        public static bool CheckTV()
        {
            return Model.LastAppData.Instance.lastAppID == TvViewerAppId;
        }

        /// <summary>Brings the TV viewer up on the current channel.</summary>
        public static void LaunchSelf()
        {
            Launch(TvViewerAppId, null);
        }

        /// <summary>The TV viewer tunes to the service.</summary>
        public static void LaunchChannel(ulong serviceId)
        {
            Launch(TvViewerAppId, new Dictionary<string, string> { { "change_source_with_svcid", serviceId.ToString() } });
        }

        public static void LaunchEManual()
        {
            Launch(EManualAppId, null);
        }

        public static void LaunchMenu()
        {
            Launch(MenuAppId, null);
        }

        /// <summary>The TV viewer shows teletext / mix.</summary>
        public static void LaunchTtxMix()
        {
            Launch(TvViewerAppId, new Dictionary<string, string> { { "ttx_mix", "1" } });
        }

        static void Launch(string appId, Dictionary<string, string> extra)
        {
            try
            {
                var appControl = new AppControl
                {
                    Operation = AppControlOperations.Default,
                    ApplicationId = appId,
                };
                if (extra != null)
                {
                    foreach (var pair in extra)
                    {
                        appControl.ExtraData.Add(pair.Key, pair.Value);
                    }
                }
                AppControl.SendLaunchRequest(appControl);
                Logger.Info("Launch: " + appId);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }
    }
}
