// Stand-in for the TV's screen service, the part the art and ambient apps use (Tizen.TV.System.Screen:
// ScreenAPI.ScreenManager*, ScreenManager, their enums and signals). The service is here a set of kept
// values: the ambient screen state, picture mode and type, picture settings, sensors, timers and flags.
// Settings: screen.initialized=false (the service is not up), screen.state=<ScreenManagerAmbientScreenState>,
// screen.picturetype=<ScreenManagerAmbientScreenPictureType>, screen.picturesettingmode=true (a picture
// type is only remembered), screen.suspendreason=<n>, screen.frametvflag=true, screen.uaf=true,
// screen.disney=true. Writes print `screen: ...`. Its signals come from the service; a run sends them with
// the launcher's message command: `message ScreenAPI.<EventName> strVal=<json> intVal=<n> value=<n>`
// (EventName: AmbientScreenStateChanged, LifestyleappWakeupChanged, LifestyleappShowBlackscreenChanged,
// MobileDetectionStateChanged, AmbientappSensorWakeupChanged).
using System;
using System.Collections.Generic;
using Tizen.Applications.Messages;

namespace Tizen.TV.System.Screen
{
    public enum ScreenManagerAmbientScreenState
    {
        None = -1,
        Off = 0,
        On,
        Nav,
        Inactive,
        Suspend,
        DimmedOn,
    }

    public enum ScreenManagerAmbientScreenPictureType
    {
        Invalid = -1,
        Normal = 0,
        None,
        NoneNatural,
        Type_Max,
    }

    public enum ScreenManagerAmbientScreenPictureMode
    {
        Off = 0,
        On,
    }

    public enum ScreenManagerLifestyleAppType
    {
        Frame = 0,
        Ambient,
        EditableTlog,
    }

    public enum ScreenManagerAmbientPictureSetting
    {
        Brightness = 0,
        Color,
        ColorTone,
        Saturation,
        ColorR,
        ColorG,
        ColorB,
        ColorMode,
        ColorTemp,
        AllSetting,
        Colortone = ColorTone,
        ColorRed = ColorR,
        ColorGreen = ColorG,
        ColorBlue = ColorB,
        GetBrightness = Brightness,
        GetColorTone = ColorTone,
        GetSaturation = Saturation,
        GetColorR = ColorR,
        GetColorG = ColorG,
        GetColorB = ColorB,
    }

    public enum ScreenManagerAmbientappTerminateReason
    {
        None = 0,
        Unknown,
        UserKeyEvent,
        BackKey,
        AppDestroyedBackKey,
        RequestedByAnotherApp,
        ReplaceMain,
        SourceLaunch,
        FteLaunch,
        UnavailableResource,
        UsageActive,
        AmbientappTerminateByUser,
        AmbientappTerminateReasonUser,
        BY_USER,
        AMBIENTAPP_TERMINATE_REASON_USER_EXIT,
        SCREEN_MANAGER_AMBIENTAPP_TERMINATE_REASON_USER_EXIT = AMBIENTAPP_TERMINATE_REASON_USER_EXIT,
        TERMINATE_BY_WINDOWMANAGER,
    }

    public enum ScreenManagerAmbientOfftimerSettingValue
    {
        Disable = 0,
        Off = Disable,
        Never = Disable,
        Hour1,
        Hour2,
        Hour3,
        Hour4,
        AfterOneMinute,
        AfterThreeMinutes,
        AfterFiveMinutes,
        AfterTenMinutes,
        Offtimer_ILD_4_hours,
        // The lifestyle components' (053/086) names.
        One_Hour = Hour1,
        Two_Hour = Hour2,
        Three_Hour = Hour3,
        Four_Hour = Hour4,
        After1Hour = Hour1,
        After2Hours = Hour2,
        After3Hours = Hour3,
        After4Hours = Hour4,
    }

    public enum ScreenManagerMotionSensorSettingValue
    {
        Off = 0,
        MotionSensorSettingValueOff = Off,
        PARK_DELAY_NEVER = Off,
        FiveMinutes,
        FifteenMinutes,
        ThirtyMinutes,
        OneHour,
        TwoHours,
        FourHours,
        // The quick settings' sleep-after steps (053).
        Min_1,
        Min_10,
        Min_20,
        // The lifestyle components' (053/086) names.
        OFF = Off,
        Min_5 = FiveMinutes,
        Min_30 = ThirtyMinutes,
        Min_60 = OneHour,
        Five_minute = FiveMinutes,
        Fifteen_minute = FifteenMinutes,
        Thirty_minute = ThirtyMinutes,
        One_hour = OneHour,
        Two_hour = TwoHours,
        Four_hour = FourHours,
        After5Mins = FiveMinutes,
        After15Mins = FifteenMinutes,
        After30Mins = ThirtyMinutes,
        After1Hour = OneHour,
        After2Hours = TwoHours,
        After4Hours = FourHours,
    }

    public enum ScreenManagerAmbientBrightnessSensorSettingValue
    {
        BRIGHTNESS_SENSOR_OFF = 0,
    }

    /// <summary>Why the screen was suspended (0 light, 1 BLE, 2 timer, 3 motion, 4 tlog as the app reads them).</summary>
    public enum ScreenManagerSensorType
    {
        FolderCover = 5,
    }

    public enum ScreenManagerAmbientRoutineTimerType
    {
        CONTENT = 0,
        ROUTINE,
    }

    public enum ScreenManagerVideoPlaneOrder
    {
        MainOnly = 0,
        MultiWindow,
        SubPlaneTop,
        VideoToBottom,
    }

    public class AmbientScreenStateChangedEventArgs : EventArgs
    {
        public string strVal;
    }

    public class LifestyleappWakeupEventArgs : EventArgs
    {
        public string strVal;
    }

    public class LifestyleappShowBlackscreenEventArgs : EventArgs
    {
        public string strVal;
    }

    public class MobileDetectionStateChangedEventArgs : EventArgs
    {
        public int intVal;
        public string strVal;
    }

    public class AmbientappSensorWakeupEventArgs : EventArgs
    {
        public int value;
    }

    public static class ScreenManager
    {
        public static int ScreenManagerIsDisneySupport(out bool isSupported)
        {
            isSupported = ScreenAPI.Flag("screen.disney");
            return 0;
        }
    }

    public static partial class ScreenAPI
    {
        static readonly object gate = new object();
        static ScreenManagerAmbientScreenState? ambientState;
        static ScreenManagerAmbientScreenPictureMode pictureMode = ScreenManagerAmbientScreenPictureMode.Off;
        static ScreenManagerAmbientScreenPictureType? pictureType;
        static ScreenManagerAmbientappTerminateReason terminateReason = ScreenManagerAmbientappTerminateReason.None;
        static ScreenManagerAmbientOfftimerSettingValue offtimer = ScreenManagerAmbientOfftimerSettingValue.Disable;
        static ScreenManagerMotionSensorSettingValue motionSensor = ScreenManagerMotionSensorSettingValue.Off;
        static readonly Dictionary<string, int> pictureSettings = new Dictionary<string, int>();
        static bool brightnessSensor;
        static bool autoBrightness;
        static bool frameTVFlag;
        static bool routineActive;

        internal static bool Flag(string key) => string.Equals(StubHost.Host.Setting(key, "false"), "true", StringComparison.OrdinalIgnoreCase);

        static T Setting<T>(string key, T fallback) where T : struct, Enum
        {
            string text = StubHost.Host.Setting(key);
            return text != null && Enum.TryParse(text, true, out T value) ? value : fallback;
        }

        static void Print(string text) => StubHost.Host.Print("screen", text);

        /// <summary>The service is up unless the run's settings say screen.initialized=false.</summary>
        public static bool ScreenManagerIsInitialized() => StubHost.Host.Setting("screen.initialized", "true") != "false";

        public static int ScreenManagerGetAmbientScreenState(ref ScreenManagerAmbientScreenState state)
        {
            lock (gate)
            {
                state = ambientState ?? Setting("screen.state", ScreenManagerAmbientScreenState.Off);
            }
            return 0;
        }

        public static int ScreenManagerSetAmbientScreenState(ScreenManagerAmbientScreenState state, ScreenManagerLifestyleAppType type)
        {
            lock (gate)
            {
                ambientState = state;
            }
            Print($"ambient state {state} ({type})");
            return 0;
        }

        public static int ScreenManagerSetAmbientScreenPictureMode(ScreenManagerAmbientScreenPictureMode mode, ScreenManagerLifestyleAppType type, bool forced = false)
        {
            pictureMode = mode;
            Print($"picture mode {mode} ({type})");
            return 0;
        }

        public static int ScreenManagerSetAmbientScreenPictureModeSync(ScreenManagerAmbientScreenPictureMode mode, ScreenManagerLifestyleAppType type, bool forced = false)
        {
            return ScreenManagerSetAmbientScreenPictureMode(mode, type, forced);
        }

        /// <summary>The picture mode has been applied (true once it was set).</summary>
        public static int ScreenManagerGetAmbientScreenPictureSettingStatus(ref bool value)
        {
            value = true;
            return 0;
        }

        /// <summary>True when a picture type is to be remembered rather than applied (screen.picturesettingmode).</summary>
        public static int ScreenManagerGetAmbientScreenPictureSettingMode(ref bool value)
        {
            value = Flag("screen.picturesettingmode");
            return 0;
        }

        public static int ScreenManagerGetAmbientScreenPictureType(ref ScreenManagerAmbientScreenPictureType type)
        {
            type = pictureType ?? Setting("screen.picturetype", ScreenManagerAmbientScreenPictureType.Normal);
            return 0;
        }

        public static int ScreenManagerSetAmbientScreenPictureType(ScreenManagerAmbientScreenPictureType type)
        {
            if (type == ScreenManagerAmbientScreenPictureType.Invalid)
            {
                return -1;
            }
            pictureType = type;
            Print($"picture type {type}");
            return 0;
        }

        public static int ScreenManagerGetAmbientappTerminateReason(ref ScreenManagerAmbientappTerminateReason reason)
        {
            reason = terminateReason;
            return 0;
        }

        public static int ScreenManagerSetAmbientappTerminateReason(ScreenManagerAmbientappTerminateReason reason)
        {
            terminateReason = reason;
            Print($"terminate reason {reason}");
            return 0;
        }

        public static int ScreenManagerSetBrightnessSensorEnableValue(bool enable)
        {
            brightnessSensor = enable;
            Print($"brightness sensor {enable}");
            return 0;
        }

        public static int ScreenManagerGetBrightnessSensorEnableValue(ref bool enable)
        {
            enable = brightnessSensor;
            return 0;
        }

        public static int ScreenManagerSetAmbientPictureSettingValue(ScreenManagerLifestyleAppType type, ScreenManagerAmbientPictureSetting setting, int value)
        {
            int min = 0, max = 0;
            ScreenManagerGetAmbientPictureSettingRange(setting, ref min, ref max, type);
            if (value < min || value > max)
            {
                return -1;
            }
            lock (gate)
            {
                pictureSettings[type + "." + setting] = value;
            }
            Print($"picture setting {setting}={value} ({type})");
            return 0;
        }

        public static int ScreenManagerGetAmbientPictureSettingValue(ScreenManagerLifestyleAppType type, ScreenManagerAmbientPictureSetting setting, ref int value)
        {
            lock (gate)
            {
                value = pictureSettings.TryGetValue(type + "." + setting, out int kept) ? kept : 0;
            }
            return 0;
        }

        /// <summary>Every picture setting runs from 0 to 50.</summary>
        public static int ScreenManagerGetAmbientPictureSettingRange(ScreenManagerAmbientPictureSetting setting, ref int min, ref int max, ScreenManagerLifestyleAppType type)
        {
            min = 0;
            max = 50;
            return 0;
        }

        /// <summary>AllSetting clears every kept value of the app type; another setting clears that one.</summary>
        public static int ScreenManagerResetAmbientPictureSettingValue(ScreenManagerLifestyleAppType type, ScreenManagerAmbientPictureSetting setting)
        {
            lock (gate)
            {
                foreach (var key in new List<string>(pictureSettings.Keys))
                {
                    if (setting == ScreenManagerAmbientPictureSetting.AllSetting ? key.StartsWith(type + ".") : key == type + "." + setting)
                    {
                        pictureSettings.Remove(key);
                    }
                }
            }
            Print($"picture setting reset {setting} ({type})");
            return 0;
        }

        public static int ScreenManagerSetAutoBrightnessSettingValue(bool value, ScreenManagerLifestyleAppType type)
        {
            autoBrightness = value;
            Print($"auto brightness {value} ({type})");
            return 0;
        }

        public static int ScreenManagerGetAutoBrightnessSettingValue(ref bool value, ScreenManagerLifestyleAppType type)
        {
            value = autoBrightness;
            return 0;
        }

        public static int ScreenManagerSetMotionSensorSettingValue(ScreenManagerMotionSensorSettingValue value)
        {
            motionSensor = value;
            Print($"motion sensor {value}");
            return 0;
        }

        public static int ScreenManagerGetMotionSensorSettingValue(ref ScreenManagerMotionSensorSettingValue value)
        {
            value = motionSensor;
            return 0;
        }

        public static int ScreenManagerSetFrameTVFlag()
        {
            frameTVFlag = true;
            Print("frame tv flag set");
            return 0;
        }

        public static int ScreenManagerIsFrameTVFlagExist(ref bool exists)
        {
            exists = frameTVFlag || Flag("screen.frametvflag");
            return 0;
        }

        public static int ScreenManagerSetWind(bool value)
        {
            Print($"black wind {(value ? "shown" : "hidden")}");
            return 0;
        }

        public static int ScreenManagerReleaseMainScaler()
        {
            Print("main scaler released");
            return 0;
        }

        public static int ScreenManagerSetVideoPlaneOrder(ScreenManagerVideoPlaneOrder order)
        {
            Print($"video plane order {order}");
            return 0;
        }

        public static int ScreenManagerRestoreOriginVideoPlaneOrder()
        {
            Print("video plane order restored");
            return 0;
        }

        public static int ScreenManagerGetAmbientOfftimerSettingValue(ref ScreenManagerAmbientOfftimerSettingValue value)
        {
            value = offtimer;
            return 0;
        }

        public static int ScreenManagerSetAmbientOfftimerSettingValue(ScreenManagerAmbientOfftimerSettingValue value)
        {
            offtimer = value;
            Print($"off timer {value}");
            return 0;
        }

        public static int ScreenManagerExtendSensorTimer()
        {
            Print("sensor timer extended");
            return 0;
        }

        /// <summary>The reason of the last suspend: screen.suspendreason, else -1 (none; a remote long press).</summary>
        public static int ScreenManagerGetSuspendReason(ref ScreenManagerSensorType type)
        {
            int.TryParse(StubHost.Host.Setting("screen.suspendreason", "-1"), out int reason);
            type = (ScreenManagerSensorType)reason;
            return 0;
        }

        public static int ScreenManagerGetUAFSupportStatus(ref bool supported)
        {
            supported = Flag("screen.uaf");
            return 0;
        }

        public static int ScreenManagerSetAmbientNotificationResult(bool result)
        {
            Print($"ambient notification result {result}");
            return 0;
        }

        public static int ScreenManagerSetAmbientRoutineStatus(bool active)
        {
            routineActive = active;
            Print($"routine {(active ? "active" : "inactive")}");
            return 0;
        }

        public static int ScreenManagerSetAmbientRoutineTimer(ScreenManagerAmbientRoutineTimerType type, int hour, int minute)
        {
            Print($"routine timer {type} {hour:D2}:{minute:D2}");
            return 0;
        }

        public static int ScreenManagerUnSetAmbientRoutineTimer(ScreenManagerAmbientRoutineTimerType type)
        {
            Print($"routine timer {type} unset");
            return 0;
        }

        static readonly Dictionary<string, MessagePort> signalPorts = new Dictionary<string, MessagePort>();

        /// <summary>Opens the port ScreenAPI.<paramref name="name"/> once; each message raises the signal.</summary>
        static void Listen(string name, Action<Tizen.Applications.Bundle> raise)
        {
            lock (gate)
            {
                if (signalPorts.ContainsKey(name))
                {
                    return;
                }
                var port = new MessagePort("ScreenAPI." + name, false);
                port.MessageReceived += (s, e) => raise(e.Message);
                port.Listen();
                signalPorts[name] = port;
            }
        }

        static string Item(Tizen.Applications.Bundle message, string key, string fallback)
        {
            return message.TryGetItem(key, out string text) ? text : fallback;
        }

        static int IntItem(Tizen.Applications.Bundle message, string key)
        {
            int.TryParse(Item(message, key, "0"), out int value);
            return value;
        }

        static EventHandler<AmbientScreenStateChangedEventArgs> ambientScreenStateChanged;
        static EventHandler<LifestyleappWakeupEventArgs> lifestyleappWakeupChanged;
        static EventHandler<LifestyleappShowBlackscreenEventArgs> lifestyleappShowBlackscreenChanged;
        static EventHandler<MobileDetectionStateChangedEventArgs> mobileDetectionStateChanged;
        static EventHandler<AmbientappSensorWakeupEventArgs> ambientappSensorWakeupChanged;

        public static event EventHandler<AmbientScreenStateChangedEventArgs> AmbientScreenStateChanged
        {
            add
            {
                ambientScreenStateChanged += value;
                Listen(nameof(AmbientScreenStateChanged), m => ambientScreenStateChanged?.Invoke(null, new AmbientScreenStateChangedEventArgs { strVal = Item(m, "strVal", "{}") }));
            }
            remove { ambientScreenStateChanged -= value; }
        }

        public static event EventHandler<LifestyleappWakeupEventArgs> LifestyleappWakeupChanged
        {
            add
            {
                lifestyleappWakeupChanged += value;
                Listen(nameof(LifestyleappWakeupChanged), m => lifestyleappWakeupChanged?.Invoke(null, new LifestyleappWakeupEventArgs { strVal = Item(m, "strVal", "{}") }));
            }
            remove { lifestyleappWakeupChanged -= value; }
        }

        public static event EventHandler<LifestyleappShowBlackscreenEventArgs> LifestyleappShowBlackscreenChanged
        {
            add
            {
                lifestyleappShowBlackscreenChanged += value;
                Listen(nameof(LifestyleappShowBlackscreenChanged), m => lifestyleappShowBlackscreenChanged?.Invoke(null, new LifestyleappShowBlackscreenEventArgs { strVal = Item(m, "strVal", "{}") }));
            }
            remove { lifestyleappShowBlackscreenChanged -= value; }
        }

        public static event EventHandler<MobileDetectionStateChangedEventArgs> MobileDetectionStateChanged
        {
            add
            {
                mobileDetectionStateChanged += value;
                Listen(nameof(MobileDetectionStateChanged), m => mobileDetectionStateChanged?.Invoke(null, new MobileDetectionStateChangedEventArgs { intVal = IntItem(m, "intVal"), strVal = Item(m, "strVal", "{}") }));
            }
            remove { mobileDetectionStateChanged -= value; }
        }

        public static event EventHandler<AmbientappSensorWakeupEventArgs> AmbientappSensorWakeupChanged
        {
            add
            {
                ambientappSensorWakeupChanged += value;
                Listen(nameof(AmbientappSensorWakeupChanged), m => ambientappSensorWakeupChanged?.Invoke(null, new AmbientappSensorWakeupEventArgs { value = IntItem(m, "value") }));
            }
            remove { ambientappSensorWakeupChanged -= value; }
        }
    }
}
