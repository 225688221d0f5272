using System;
using System.Diagnostics;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class TVCommonUtil
    {
        /// <summary>
        /// Resolved once per process; the true flag makes initialization thread-safe, so concurrent
        /// first readers all see one value.
        /// </summary>
        private static Lazy<LifeStyleTypes> lazyLifeStyleType = new Lazy<LifeStyleTypes>(() =>
        {
            // Checks run in priority order: a set reporting several product flags is classed by
            // the first match.
            if (system_info.GetCustomBoolean(CommonKeys.FMSFrameTV) == true)
            {
                FSLogger.DebugC("LifeStyleTypes FRAME!!");
                return LifeStyleTypes.Frame;
            }
            else if (CommonFunction.GeCustomtInt(CommonKeys.FMSTheWallVersion, out int result) && result == 2)
            {
                FSLogger.DebugC("LifeStyleTypes Mled!!");
                return LifeStyleTypes.Mled;
            }
            else if (system_info.GetCustomBoolean(CommonKeys.FMSSerifTV) == true)
            {
                FSLogger.DebugC("LifeStyleTypes SERIF!!");
                return LifeStyleTypes.Serif;
            }
            else
            {
                FSLogger.DebugC("LifeStyleTypes TV!!");
                // Fallback when no product flag matches; Sero is never produced here.
                return LifeStyleTypes.TV;
            }
        }, true);
        public static LifeStyleTypes TVLifestyleType
        {
            get
            {
                FSLogger.DebugC("TVLifestyleType %s1", FSLogger.GetEnumName(lazyLifeStyleType.Value));
                return lazyLifeStyleType.Value;
            }
        }

        private static string firstScreenType = null;
        public static string FirstScreenType
        {
            get
            {
                try
                {
                    // A null or empty config value is not cached, so the config is read again on
                    // the next access.
                    if (string.IsNullOrEmpty(firstScreenType))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRSTSCREEN_TYPE, out string tmp);
                        FSLogger.DebugC("FirstScreenType : %s1", tmp);
                        firstScreenType = tmp;
                    }
                    return firstScreenType;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(e.Message);
                    return "com.quavilor.tv.csfs";
                }
            }
        }
        // The reset flag file path
        private static string LIFESTYLECACHE_APP_RESET_FLAG = "/home/owner/apps_rw/org.tizen.art-app/shared/trusted/lifestyle_home_reset_flag";

        /// <summary>
        /// Returns true only when the flag file is absent; an error while checking returns false.
        /// </summary>
        public static bool CheckReset()
        {
            try
            {
                if (!File.Exists(LIFESTYLECACHE_APP_RESET_FLAG))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.ToString());
            }
            return false;
        }

        public static void UpdateResetFlag()
        {
            try
            {
                if (!File.Exists(LIFESTYLECACHE_APP_RESET_FLAG))
                {
                    // Dispose closes the handle at once so the file is left empty and not held
                    // open.
                    File.Create(LIFESTYLECACHE_APP_RESET_FLAG).Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.ToString());
            }
        }
    }

    public enum RoutineType
    {
        PresetRoutine,
        MyRoutine,
        // A routine from the lifestyle home data (053): it runs from its start to its end time.
        Timer,
    }

    public enum ItemType
    {
        NONE = 0,
        SleepAfter = 1,
        MotionDetector = 2,
        NightMode = 3,
        // The lifestyle widget's (138) names: its sleep options, and the toggle among them (the
        // night mode, the only switch the lifestyle components (053) give it; they read its change
        // back as "Night Mode").
        MOTIONDETECTOR = MotionDetector,
        NOTIFICATIONS = NightMode,
        // The lifestyle components' (053) names.
        SLEEPAFTER = SleepAfter,
        MOTION_SENSOR = MotionDetector,
        NIGHT_MODE = NightMode,
    }

    public enum OptionType
    {
        List,
        Switch,
        // The lifestyle widget's (138) names: a row of option buttons, and the list/switch again.
        MULTI_BUTTON,
        OPTION_LIST = List,
        TOGGLE = Switch,
        SWITCH_BUTTON = Switch,
        // The lifestyle components' (053) names: the list options stand left, the switch right.
        LEFT = List,
        RIGHT = Switch,
    }

    public enum DeepLinkTypes
    {
        NORMAL_DEEPLINK = 0,
        WAKE_UP = 1,
        // The lifestyle components' (053) names: a plain launch, and the art app's wake-up launch.
        Launch = NORMAL_DEEPLINK,
        Pre = WAKE_UP,
    }

    /// <summary> Enum of lifestyle types </summary>
    public enum LifeStyleTypes
    {
        TV = 10,
        Serif = 11,
        Sero = 12,
        Frame = 13,
        Mled = 14,
        // The name the lifestyle plug-in's factory (113) uses for the Frame TV (its cards are the Frame TV's).
        FAST = Frame,
        // Types the lifestyle plug-in (113) tells apart that this TV never reports (TVLifestyleType).
        TVLifestyleType_Intranet = 15,
        Uxtype10fit = 16,
        NoLogoDefault = 17,
        // The lifestyle widget (138) tells the ambient-mode TV apart.
        Ambient = 18,
        // The lifestyle components' (053) names for the Frame TV (its art mode, art store and art
        // content: dynamic thumbs, category rows of frames, sleep option and art effect settings).
        FRAME = Frame,
        FRAME_TV = Frame,
        FrameTV = Frame,
        ART = Frame,
        LIFE_STYLE_ART_ONLY = Frame,
        COBA2 = Frame,
        ArtContent = Frame,
        TYPE_L = Frame,
        UHD = Frame,
        Standalone = Frame,
        SLS = Frame,
        // Types the lifestyle components (053) tell apart that this TV never reports.
        LifestyleStories = 19,
        PreinstallApp = 20,
        EmptyCasing = 21,
        ART_MODE_LIFESTYLE_V2 = 22,
    }
}
