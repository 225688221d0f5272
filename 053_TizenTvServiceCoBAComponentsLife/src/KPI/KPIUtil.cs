/*
 * Helpers that turn settings and device state into KPI strings, with lookup tables for timers,
 * access devices and motion levels. Unknown or null timer values give an empty string, which
 * Combine then leaves out of a description. Version and rotation text are computed on demand, and
 * the version is cached.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Screen;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.KPI
{
    static class KPIUtil
    {
        public enum AccessDeviceTypes{
            Remote,
            Voice,
            Mobile
        }

        /// <summary>
        /// Off-timer values as hour counts, e.g. One_Hour maps to "1".
        /// </summary>
        private static Dictionary<ScreenManagerAmbientOfftimerSettingValue, string> offTimer = new Dictionary<ScreenManagerAmbientOfftimerSettingValue, string>
        {
            {ScreenManagerAmbientOfftimerSettingValue.Off , "off"},
            {ScreenManagerAmbientOfftimerSettingValue.One_Hour, "1"},
            {ScreenManagerAmbientOfftimerSettingValue.Two_Hour, "2"},
            {ScreenManagerAmbientOfftimerSettingValue.Three_Hour, "3"},
            {ScreenManagerAmbientOfftimerSettingValue.Four_Hour, "4"}
        };

        /// <summary>
        /// Motion-sensor values in minutes, e.g. One_hour maps to "60" and Fifteen_minute to "15".
        /// </summary>
        private static Dictionary<ScreenManagerMotionSensorSettingValue, string> offTimerFrame = new Dictionary<ScreenManagerMotionSensorSettingValue, string>
        {
            {ScreenManagerMotionSensorSettingValue.Off , "off"},
            {ScreenManagerMotionSensorSettingValue.Five_minute, "5"},
            {ScreenManagerMotionSensorSettingValue.Fifteen_minute, "15"},
            {ScreenManagerMotionSensorSettingValue.Thirty_minute, "30"},
            {ScreenManagerMotionSensorSettingValue.One_hour, "60"},
            {ScreenManagerMotionSensorSettingValue.Two_hour, "120"},
            {ScreenManagerMotionSensorSettingValue.Four_hour, "240"}
        };

        public static Dictionary<AccessDeviceTypes, string> DicAccessDevice = new Dictionary<AccessDeviceTypes, string>
        {
            {AccessDeviceTypes.Remote , "remote"},
            {AccessDeviceTypes.Voice , "voice"},
            {AccessDeviceTypes.Mobile , "mobile"}
        };

        public static Dictionary<int, string> DicMotionValue = new Dictionary<int, string>
        {
            {1 , "low"},
            {2 , "medium"},
            {3 , "high"}
        };

        public static string GetTimerString(ScreenManagerAmbientOfftimerSettingValue? value)
        {
            string result;
            // null or an unmapped enum value returns "".
            if (value != null && offTimer.TryGetValue((ScreenManagerAmbientOfftimerSettingValue)value, out result))
            {
                return result;
            }
            return string.Empty;
        }
        public static string GetTimerString(ScreenManagerMotionSensorSettingValue? value)
        {
            string result;
            if (value != null && offTimerFrame.TryGetValue((ScreenManagerMotionSensorSettingValue)value, out result))
            {
                return result;
            }
            return string.Empty;
        }

        public static string RotateState
        {
            get
            {
                // "Y" in portrait, otherwise "N".
                return Util.IsPortrait() ? "Y" : "N";
            }
        }

        private static string artEcoAppsversion = null;
        public static string ArtEcoAppsVersion
        {
            get
            {
                // The built string always contains "ArtHome:", so after the first read it is never
                // empty and is not rebuilt.
                if (string.IsNullOrEmpty(artEcoAppsversion))
                {
                    artEcoAppsversion = "ArtHome:" + CommonUtil.LifestyleHomeModuleVersion + "|ArtApp:" + CommonUtil.LifestyleHostAppVersion;
                }
                return artEcoAppsversion;
            }
        }
    }
}
