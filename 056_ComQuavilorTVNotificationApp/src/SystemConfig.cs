using System;
using Tizen.Applications;
using Tizen.TV.System;
using Com.Quavilor.TV.NotificationApp.Common;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The device's features and states that decide how and whether notifications show: the
    /// wall display (virtual screens), the frame TV and its art mode, the voice guide, the T-log
    /// mode. Features are read once in Init; states are read when asked.
    /// </summary>
    internal static class SystemConfig
    {
        private const string TheWallSupportKey = "com.quavilor/featureconf/the_wall_support";
        private const string FrameTVKey = "com.quavilor/featureconf/frame_tv";
        private const string TtsKey = "db/setting/accessibility/tts";
        /// <summary>Set while the TV runs in T-log mode (the notification app's own state key).</summary>
        private const string TlogModeKey = "memory/notification/tlog_mode";

        public static bool TheWallSupport { get; private set; } = false;

        public static bool IsFrameTV { get; private set; } = false;

        public static bool IsTTSON => Vconf.GetBool(TtsKey, out bool on) == 0 && on;

        public static bool IsTlogMode => Vconf.GetInt(TlogModeKey, out int mode) == 0 && mode != 0;

        /// <summary>On a frame TV, the art mode is on while the art app runs.</summary>
        public static bool IsArtModeInFrameTV => IsFrameTV && ApplicationManager.IsRunning(AppIds.ArtApp);

        public static void Init()
        {
            TheWallSupport = ReadFeature(TheWallSupportKey);
            IsFrameTV = ReadFeature(FrameTVKey);
            NotiLogger.Info($"TheWallSupport:{TheWallSupport}, FrameTV:{IsFrameTV}");
        }

        public static void DeInit()
        {
        }

        /// <summary>
        /// True while the art app is in front and the notification comes from another app.
        /// </summary>
        public static bool IsArtAppRunning(string notificationAppId)
        {
            if (notificationAppId == AppIds.ArtApp || !ApplicationManager.IsRunning(AppIds.ArtApp))
            {
                return false;
            }
            try
            {
                using (var context = new ApplicationRunningContext(AppIds.ArtApp))
                {
                    return context.State == ApplicationRunningContext.AppState.Foreground;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private static bool ReadFeature(string key)
        {
            return Tizen.System.Information.TryGetValue(key, out bool value) && value;
        }
    }
}
