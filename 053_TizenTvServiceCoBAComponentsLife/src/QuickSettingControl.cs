/*
 * Reads and writes the TV's lifestyle quick settings through ScreenAPI, MotionSensor and Vconf:
 * auto brightness, brightness-sensor enable ("night mode"), ambient picture style, motion
 * sensitivity, the ambient and frame off timers, and the motion-sensor setting. Each setting has a
 * setter, a getter and an Info method. The Info method fills a new QuickSettingEventArgs with the
 * fixed list of selectable values and the current value. Several setters then report the chosen
 * value to a KPI manager. SetNightMode and SetMotionSensitivityValue skip that report when the
 * write fails or is rejected; the other reporting setters send it whatever the write returned.
 */
using Tizen.TV.Service.CoBA.Components.LifeStyle.KPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Screen;
using System;
using Tizen.TV.System.Sensor;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class QuickSettingControl
    {
        /// <summary>
        /// The one shared instance, built when the type initializes; the private constructor below
        /// stops callers from making others. The class holds no fields, so callers share no state
        /// through it.
        /// </summary>
        public static QuickSettingControl Instance { get; } = new QuickSettingControl();

        private QuickSettingControl()
        {
        }

        /// <summary>
        /// The return code of the write is only logged, so the auto-brightness KPI is sent even
        /// when the write did not succeed.
        /// </summary>
        public void SetAutoBrightness(bool value)
        {
            int ret = ScreenAPI.ScreenManagerSetAutoBrightnessSettingValue(value, ScreenManagerLifestyleAppType.Ambient);
            FSLogger.ErrorC("ret : %d1", ret);

            LifestyleAmbientKPIManager.SendAutoBrightKPIData(value);
        }

        /// <summary>
        /// The ScreenAPI return code is not checked, so false comes back if the call leaves the ref
        /// value untouched.
        /// </summary>
        public bool GetAutoBrightness()
        {
            bool value = false;
            ScreenAPI.ScreenManagerGetAutoBrightnessSettingValue(ref value, ScreenManagerLifestyleAppType.Ambient);
            FSLogger.ErrorC("ret : %s1", CommonUtil.Bool2String(value));
            return value;
        }

        /// <summary>
        /// The value list is always [false, true]. The current value is read from ScreenAPI
        /// directly, starting from true, so an untouched ref reports true here while
        /// GetAutoBrightness would report false.
        /// </summary>
        public void GetAutoBrightnessInfo(out QuickSettingEventArgs args)
        {
            FSLogger.ErrorC("Get Auto Brightness Info ");
            args = new QuickSettingEventArgs();

            var list = new List<object>();
            list.Add(false);
            list.Add(true);

            args.valueList = list;

            bool value = true;
            ScreenAPI.ScreenManagerGetAutoBrightnessSettingValue(ref value, ScreenManagerLifestyleAppType.Ambient);
            args.valueInfo.currentValue = value;
        }

        /// <summary>
        /// Night mode is the brightness-sensor enable flag. A negative return counts as failure and
        /// returns before the KPI is sent.
        /// </summary>
        public void SetNightMode(bool value)
        {
            if (ScreenAPI.ScreenManagerSetBrightnessSensorEnableValue(value) < 0)
            {
                FSLogger.ErrorC("failed to set night mode enable value");
                return;
            }

            Singleton<LifestyleFrameKPIManager>.GetInstance().SendNightModeKPIData(value);
        }

        /// <summary>
        /// On failure the error is only logged and the method still returns value, which stays
        /// false unless the call wrote it.
        /// </summary>
        public bool GetNightMode()
        {
            bool value = false;
            if (ScreenAPI.ScreenManagerGetBrightnessSensorEnableValue(ref value) < 0)
            {
                FSLogger.ErrorC("failed to get night mode enable value");
            }
            return value;
        }

        /// <summary>
        /// Same shape as GetAutoBrightnessInfo: the list is [false, true] and the value starts at
        /// true before the ScreenAPI read.
        /// </summary>
        public void GetNightModeInfo(out QuickSettingEventArgs args)
        {
            FSLogger.ErrorC("Get Night Mode Info ");
            args = new QuickSettingEventArgs();

            var list = new List<object>();
            list.Add(false);
            list.Add(true);

            args.valueList = list;

            bool value = true;
            ScreenAPI.ScreenManagerGetBrightnessSensorEnableValue(ref value);
            args.valueInfo.currentValue = value;
        }

        /// <summary>
        /// Casts between PictureStyleType and ScreenManagerAmbientScreenPictureType by underlying
        /// number, so the two enums must keep matching numeric values. A failure is only logged and
        /// no KPI is sent.
        /// </summary>
        public void SetPictureStyle(PictureStyleType pictureStyle)
        {
            if (ScreenAPI.ScreenManagerSetAmbientScreenPictureType((ScreenManagerAmbientScreenPictureType)pictureStyle) < 0)
            {
                FSLogger.ErrorC("failed to set picture style");
            }
        }

        /// <summary>
        /// Type_Max is only a placeholder. A negative return maps to PictureStyleType.Invalid;
        /// otherwise the screen enum is cast back by number.
        /// </summary>
        public PictureStyleType GetPictureStyle()
        {
            ScreenManagerAmbientScreenPictureType pictureStyle = ScreenManagerAmbientScreenPictureType.Type_Max;

            if (ScreenAPI.ScreenManagerGetAmbientScreenPictureType(ref pictureStyle) < 0)
            {
                FSLogger.ErrorC("failed to get picture style");
                return PictureStyleType.Invalid;
            }
            return (PictureStyleType)pictureStyle;
        }

        /// <summary>
        /// Only Art and Photo are offered. The current value comes from GetPictureStyle and can be
        /// Invalid when the read fails.
        /// </summary>
        public void GetPictureStyleInfo(out QuickSettingEventArgs args)
        {
            FSLogger.ErrorC("Get Picture Style Info ");
            args = new QuickSettingEventArgs();

            var list = new List<object>();
            list.Add(PictureStyleType.Art);
            list.Add(PictureStyleType.Photo);

            args.valueList = list;

            PictureStyleType value = PictureStyleType.Invalid;
            value = GetPictureStyle();
            args.valueInfo.currentValue = value;
        }

        /// <summary>
        /// Any exception from MotionSensor.IsSupported is logged and reported as false, so callers
        /// never see it thrown.
        /// </summary>
        public bool IsMotionSensorSupported()
        {
            try
            {
                FSLogger.ErrorC("IsMotionSensorSupported +");
                bool value = MotionSensor.IsSupported;
                FSLogger.ErrorC("MotionSensor.IsSupported : %s1", CommonUtil.Bool2String(value));
                return value;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("IsMotionSensorSupported : %s1", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Only sensitivities 1 to 3 are accepted; anything else returns silently with no KPI. A
        /// fresh sensor is created and disposed by using on each call. An exception is logged and
        /// swallowed, and because it jumps past the KPI call, the "on" KPI is sent only after a
        /// successful write.
        /// </summary>
        public void SetMotionSensitivityValue(int value)
        {
            try
            {
                FSLogger.DebugC("SetMotionSensitivityValue : %d1", value);
                if (value < 1 || value > 3)
                {
                    return;
                }

                using (MotionSensor sensor = new MotionSensor())
                {
                    sensor.Sensitivity = value;
                }

                Singleton<LifestyleFrameKPIManager>.GetInstance().SendMotionDedectorKPIData("on", value);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("SetMotionSensitivityValue failed : %s1", e.Message);
            }
        }

        /// <summary>
        /// Falls back to 2. A read outside 1 to 3 (for example 0) is written back to the sensor as
        /// 2 before returning, so later reads come back valid. Any exception also yields 2.
        /// </summary>
        public int GetMotionSensitivityValue()
        {
            try
            {
                int value = 2;

                using (MotionSensor sensor = new MotionSensor())
                {
                    value = sensor.Sensitivity;
                    if (value < 1 || value > 3)
                    {
                        sensor.Sensitivity = 2;
                        value = 2;
                        FSLogger.ErrorC("set default value(2)! value: %d1, sensor.Sensitivity: %d2", value, sensor.Sensitivity);
                    }
                }
                return value;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("GetMotionSensitivityValue failed : %s1", e.Message);
                return 2;
            }
        }

        /// <summary>
        /// The offered values 1, 2 and 3 match the range that SetMotionSensitivityValue accepts and
        /// GetMotionSensitivityValue corrects to.
        /// </summary>
        public void GetMotionDetectorInfo(out QuickSettingEventArgs args)
        {
            FSLogger.ErrorC("Get Motion Detector Info ");
            args = new QuickSettingEventArgs();

            var list = new List<object>();
            list.Add(1);
            list.Add(2);
            list.Add(3);

            args.valueList = list;

            args.valueInfo.currentValue = GetMotionSensitivityValue();
        }

        /// <summary>
        /// As with auto brightness, the return code is only logged and the timer KPI is sent
        /// whatever the write returned.
        /// </summary>
        public void SetAmbientTimer(ScreenManagerAmbientOfftimerSettingValue value)
        {
            int ret = ScreenAPI.ScreenManagerSetAmbientOfftimerSettingValue(value);
            FSLogger.ErrorC("ret : %d1 , value : %s1", ret, FSLogger.GetEnumName(value));

            LifestyleAmbientKPIManager.SendTimerKPIData(value);
        }

        /// <summary>
        /// Starts at Off, and the ScreenAPI return code is ignored.
        /// </summary>
        public ScreenManagerAmbientOfftimerSettingValue GetAmbientTimer()
        {
            ScreenManagerAmbientOfftimerSettingValue value = ScreenManagerAmbientOfftimerSettingValue.Off;
            ScreenAPI.ScreenManagerGetAmbientOfftimerSettingValue(ref value);
            return value;
        }

        /// <summary>
        /// Offers Off and Hour1 to Hour4, reading the current value from ScreenAPI rather than
        /// through GetAmbientTimer.
        /// </summary>
        public void GetAmbientTimerInfo(out QuickSettingEventArgs args)
        {
            FSLogger.ErrorC("Get Ambient Timer Info ");
            args = new QuickSettingEventArgs();

            var list = new List<object>();
            list.Add(ScreenManagerAmbientOfftimerSettingValue.Off);
            list.Add(ScreenManagerAmbientOfftimerSettingValue.Hour1);
            list.Add(ScreenManagerAmbientOfftimerSettingValue.Hour2);
            list.Add(ScreenManagerAmbientOfftimerSettingValue.Hour3);
            list.Add(ScreenManagerAmbientOfftimerSettingValue.Hour4);

            args.valueList = list;

            ScreenManagerAmbientOfftimerSettingValue value = ScreenManagerAmbientOfftimerSettingValue.Off;
            ScreenAPI.ScreenManagerGetAmbientOfftimerSettingValue(ref value);
            args.valueInfo.currentValue = value;
        }

        /// <summary>
        /// Stores the enum's numeric value as an int under the OFF_TIMER_FRAME vconf key, and
        /// GetFrameOffTimer casts it back. The enum's numbers are therefore the stored format, and
        /// changing them changes how existing stored values are read.
        /// </summary>
        public void SetFrameOffTimer(OffTimerValueFrame val)
        {
            FSLogger.ErrorC("SetFrameOffTimer value : %s1", FSLogger.GetEnumName(val));
            Vconf.SetInt(CommonVconfKeys.OFF_TIMER_FRAME, (int)val);
        }

        /// <summary>
        /// The stored int is cast without a range check, so a number with no named
        /// OffTimerValueFrame member passes straight through.
        /// </summary>
        public OffTimerValueFrame GetFrameOffTimer()
        {
            int value = 0;
            Vconf.GetInt(CommonVconfKeys.OFF_TIMER_FRAME, out value);
            FSLogger.ErrorC("GetFrameOffTimer value : %d1", value);
            return (OffTimerValueFrame)value;
        }

        /// <summary>
        /// Offers Off and Hour1 to Hour4; the current value comes from GetFrameOffTimer, which
        /// reads vconf.
        /// </summary>
        public void GetFrameOffTimerInfo(out QuickSettingEventArgs args)
        {
            FSLogger.ErrorC("");
            args = new QuickSettingEventArgs();

            var list = new List<object>();
            list.Add(OffTimerValueFrame.Off);
            list.Add(OffTimerValueFrame.Hour1);
            list.Add(OffTimerValueFrame.Hour2);
            list.Add(OffTimerValueFrame.Hour3);
            list.Add(OffTimerValueFrame.Hour4);

            args.valueList = list;

            args.valueInfo.currentValue = GetFrameOffTimer();
        }

        /// <summary>
        /// After the write, the value is reported as art "sleep after" KPI data whatever ret was.
        /// </summary>
        public void SetMotionSensorSettingValue(ScreenManagerMotionSensorSettingValue value)
        {
            int ret = ScreenAPI.ScreenManagerSetMotionSensorSettingValue(value);
            FSLogger.ErrorC("value : %s1 ret : %d1", ret, FSLogger.GetEnumName(value));

            Singleton<LifestyleFrameKPIManager>.GetInstance().SendArtSleepAfterKPIData(value);
        }

        /// <summary>
        /// Starts at Off, and ret is only logged, so a failed read returns Off unless the call
        /// wrote the value.
        /// </summary>
        public ScreenManagerMotionSensorSettingValue GetMotionSensorSettingValue()
        {
            ScreenManagerMotionSensorSettingValue value = ScreenManagerMotionSensorSettingValue.Off;
            int ret = ScreenAPI.ScreenManagerGetMotionSensorSettingValue(ref value);
            FSLogger.ErrorC("value : %s1 ret : %d1", ret, FSLogger.GetEnumName(value));
            return value;
        }

        /// <summary>
        /// Offers seven choices, from Off up to Min_60. The current value comes from
        /// GetMotionSensorSettingValue.
        /// </summary>
        public void GetMotionSensorSettingValueInfo(out QuickSettingEventArgs args)
        {
            FSLogger.ErrorC("");
            args = new QuickSettingEventArgs();

            var list = new List<object>();
            list.Add(ScreenManagerMotionSensorSettingValue.Off);
            list.Add(ScreenManagerMotionSensorSettingValue.Min_1);
            list.Add(ScreenManagerMotionSensorSettingValue.Min_5);
            list.Add(ScreenManagerMotionSensorSettingValue.Min_10);
            list.Add(ScreenManagerMotionSensorSettingValue.Min_20);
            list.Add(ScreenManagerMotionSensorSettingValue.Min_30);
            list.Add(ScreenManagerMotionSensorSettingValue.Min_60);

            args.valueList = list;

            args.valueInfo.currentValue = GetMotionSensorSettingValue();
        }
    }
}
