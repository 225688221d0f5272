/*
 * Exposes the display's picture settings as get and set calls that take or return ints, enums or
 * short keyword strings. Each method forwards to one of two native-facing layers: Avocd with
 * LibavocEnum types, or AVOCControl with avoc_* types. For string-based settings, it translates
 * between fixed keywords and enum members in both directions, and each direction has its own
 * fallback for unknown input. The AI picture and AI sound switches go through VconfHelper keys
 * instead. The class keeps no fields, so every getter reads the current device value, and every
 * trace is written through FSLogger.Error, even the informational ones.
 */
using System;

using SPDeviceManager.ExternalLib.AVOC;
using SPDeviceManager.Helpers;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;

namespace SPDeviceManager.Controls
{
    /// <summary>
    /// Derives from Singleton&lt;PictureControl&gt; and holds no instance fields, so any instance
    /// behaves the same as any other.
    /// </summary>
    class PictureControl : Singleton<PictureControl>
    {
        // 생성자
        public PictureControl()
        {
            // Logged at error level, like every other trace in this class, so it shows up whenever
            // an instance is built.
            FSLogger.Error("PictureControl create");
        }

        /// <summary>
        /// Set Picture Mode
        /// </summary>
        /// <param name="picmode">Picture Mode Value</param>
        public int SetPictureMode(LibavocEnum.AvocPictureModee picmode)
        {
            // Persists the mode with SaveData and returns the native layer's status code
            // unchanged.
            return Avocd.AvocSetPictureMode(picmode, LibavocEnum.AvocSaveTypee.SaveData);
        }

        public LibavocEnum.AvocPictureModee GetPictureMode()
        {
            LibavocEnum.AvocPictureModee mode;
            // The call's own return value is not used; the mode comes only from the out parameter,
            // read with NoSaveData.
            Avocd.AvocGetPictureMode(out mode, LibavocEnum.AvocSaveTypee.NoSaveData);

            return mode;
        }

        public string GetDynamicContrast()
        {
            string strRet;
            LibavocEnum.AvocDynamicContrastTypee mode;
            Avocd.AvocGetDynamicContrast(out mode, LibavocEnum.AvocSaveTypee.NoSaveData);

            // Unknown values fall back to "High", the same text as KAvocHigh, so the string alone
            // cannot tell the two apart.
            switch (mode)
            {
                case LibavocEnum.AvocDynamicContrastTypee.KAvocOff: strRet = "Off"; break;
                case LibavocEnum.AvocDynamicContrastTypee.KAvocLow: strRet = "Low"; break;
                case LibavocEnum.AvocDynamicContrastTypee.KAvocHigh: strRet = "High"; break;
                default: strRet = "High"; break;
            }


            return strRet;
        }

        /// <summary>
        /// Matches "Off", "Low" or "High" exactly, case included; any other text, including null,
        /// is applied as KAvocOff. The input is returned as given, so passing "medium" returns
        /// "medium" even though Off was applied.
        /// </summary>
        public string SetDynamicContrast(string value)
        {
            LibavocEnum.AvocDynamicContrastTypee dynamic;
            if (value == "Off")
            {
                dynamic = LibavocEnum.AvocDynamicContrastTypee.KAvocOff;
            }
            else if (value == "Low")
            {
                dynamic = LibavocEnum.AvocDynamicContrastTypee.KAvocLow;
            }
            else if (value == "High")
            {
                dynamic = LibavocEnum.AvocDynamicContrastTypee.KAvocHigh;
            }
            else
            {
                dynamic = LibavocEnum.AvocDynamicContrastTypee.KAvocOff;
            }

            // Saved with SaveData; the native result is not passed back to the caller.
            Avocd.AvocSetDynamicContrast(dynamic, LibavocEnum.AvocSaveTypee.SaveData);

            return value;
        }

        public int GetLux()
        {
            LibavocEnum.AvocColorSensorInfos sensorInfo;
            // Reads the whole color sensor record and keeps only iLux; GetCCT repeats the same
            // read for iCCT, so the two numbers come from separate calls.
            Avocd.AvocGetColorSensorInfoLibaveBypass(out sensorInfo);

            return sensorInfo.iLux;
        }

        public int GetCCT()
        {
            LibavocEnum.AvocColorSensorInfos sensorInfo;
            Avocd.AvocGetColorSensorInfoLibaveBypass(out sensorInfo);

            return sensorInfo.iCCT;
        }

        public int GetBacklight()
        {
            int backlight;

            // Read with EZCAL_AVOC_NO_SAVE, while SetBacklight saves by default.
            AVOCControl.avoc_get_backlight(0, out backlight, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error($"GetBacklight!!!: value: {backlight}");
            return backlight;
        }

        /// <summary>
        /// saveType lets a caller apply a backlight value without saving it; the default saves.
        /// Returns the requested value, not the native result.
        /// </summary>
        public int SetBacklight(int value, avoc_save_type_e saveType = avoc_save_type_e.EZCALAVOC_SAVE)
        {
            FSLogger.Error($"SetBacklight!!!: value: {value}, saveType: {saveType}");
            AVOCControl.avoc_set_backlight(0, value, saveType);

            return value;
        }

        public int SetWhiteBalanceInterval(int value)
        {
            AVOCControl.avoc_set_20p_white_balance_interval(value, avoc_save_type_e.EZCALAVOC_SAVE);

            return value;
        }

        public int GetWhiteBalanceInterval()
        {
            int value;
            // Unlike most getters here, this read passes EZCALAVOC_SAVE, as do the gamma,
            // 20-point, brightness, contrast, tint and sharpness reads.
            AVOCControl.avoc_get_20p_white_balance_interval(out value, avoc_save_type_e.EZCALAVOC_SAVE);

            return value;
        }

        public int SetGamma(int value)
        {
            AVOCControl.avoc_set_gamma(0, value, avoc_save_type_e.EZCALAVOC_SAVE);

            return value;
        }

        public int GetGamma()
        {
            int value;
            AVOCControl.avoc_get_gamma(0, out value, avoc_save_type_e.EZCALAVOC_SAVE);

            return value;
        }

        /// <summary>
        /// Maps a gamma keyword to avoc_gamma_config_e and saves it; the keyword is logged first.
        /// </summary>
        public void SetGammaType(string gammaType)
        {
            FSLogger.Error("SetGammaType: " + gammaType);

            // The AVOC_GAMMA_MAX start value is always replaced, because the switch below has a
            // default branch.
            avoc_gamma_config_e value = avoc_gamma_config_e.AVOC_GAMMA_MAX;
            switch (gammaType)
            {
                case "ST2084": value = avoc_gamma_config_e.AVOC_GAMMA_ST2084; break;
                case "HLG": value = avoc_gamma_config_e.AVOC_GAMMA_HLG; break;
                case "2.2": value = avoc_gamma_config_e.AVOC_GAMMA_2P2; break;
                case "DICOM": value = avoc_gamma_config_e.AVOC_GAMMA_DICOM; break;
                // "2.4", "1886" and any unrecognised text all select BT1886; for example, "BT2020"
                // is applied as BT1886.
                case "2.4":
                case "1886": value = avoc_gamma_config_e.AVOC_GAMMA_BT1886; break;
                default: value = avoc_gamma_config_e.AVOC_GAMMA_BT1886; break;
            }

            AVOCControl.avoc_set_gamma_config(value, avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public string GetGammaType()
        {
            string value = "OFF";
            avoc_gamma_config_e gammaMode;
            AVOCControl.avoc_get_gamma_config(out gammaMode, avoc_save_type_e.EZCALAVOC_SAVE);
            // In the reverse mapping, BT1886 reads back as "1886", so a value set with "2.4"
            // returns "1886". SCURVE has a name here but no keyword in SetGammaType. Any other
            // value reads as "2.2", and the "OFF" start value is always overwritten.
            switch (gammaMode)
            {
                case avoc_gamma_config_e.AVOC_GAMMA_ST2084: value = "ST2084"; break;
                case avoc_gamma_config_e.AVOC_GAMMA_HLG: value = "HLG"; break;
                case avoc_gamma_config_e.AVOC_GAMMA_BT1886: value = "1886"; break;
                case avoc_gamma_config_e.AVOC_GAMMA_2P2: value = "2.2"; break;
                case avoc_gamma_config_e.AVOC_GAMMA_DICOM: value = "DICOM"; break;
                case avoc_gamma_config_e.AVOC_GAMMA_SCURVE: value = "SCURVE"; break;
                default: value = "2.2"; break;
            }
            FSLogger.Error("GetGammaType: " + value);
            return value;
        }

        public int SetBrightness(int value)
        {
            // The native call takes a 16-bit char, so the int is cut to its low 16 bits. Under
            // C#'s default unchecked conversion, -5 becomes (char)65531, and GetBrightness turns
            // it back into -5.
            char brightNess = (char)value;
            AVOCControl.avoc_set_brightness(0, brightNess, avoc_save_type_e.EZCALAVOC_SAVE);

            return value;
        }

        public int GetBrightness()
        {
            char brightNess;
            AVOCControl.avoc_get_brightness(0, out brightNess, avoc_save_type_e.EZCALAVOC_SAVE);

            // Reinterprets the unsigned 16-bit char as signed: 65531 is above 32767, so 65531 -
            // 65536 = -5 is returned. Values from 0 to 32767 pass through unchanged.
            if (brightNess > 32767)
            {
                return brightNess - 65536;
            }

            return brightNess;
        }

        public int SetContrast(int value)
        {
            // Same 16-bit truncation as SetBrightness; the requested int is returned, not the
            // native result.
            char contrast = (char)value;
            AVOCControl.avoc_set_contrast(0, contrast, avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int GetContrast()
        {
            char contrast;
            AVOCControl.avoc_get_contrast(0, out contrast, avoc_save_type_e.EZCALAVOC_SAVE);
            // Same signed 16-bit decoding as GetBrightness.
            if (contrast > 32767)
            {
                return contrast - 65536;
            }
            return contrast;
        }

        public int SetColorTint(int value)
        {
            // Same 16-bit truncation as SetBrightness.
            char tint = (char)value;
            AVOCControl.avoc_set_color_tint(0, tint, avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int GetColorTint()
        {
            char tint;
            AVOCControl.avoc_get_color_tint(0, out tint, avoc_save_type_e.EZCALAVOC_SAVE);
            // Same signed 16-bit decoding as GetBrightness.
            if (tint > 32767)
            {
                return tint - 65536;
            }
            return tint;
        }

        public int SetSharpness(int value)
        {
            // Same 16-bit truncation as SetBrightness.
            char setSharpness = (char)value;
            AVOCControl.avoc_set_sharpness(0, setSharpness, avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int GetSharpness()
        {
            char getSharpness;

            AVOCControl.avoc_get_sharpness(0, out getSharpness, avoc_save_type_e.EZCALAVOC_SAVE);

            // Same signed 16-bit decoding as GetBrightness.
            if (getSharpness > 32767)
                return getSharpness - 65536;
            else
                return getSharpness;
        }

        public string GetHDMIBlackLevel()
        {
            string value = "OFF";
            avoc_hdmi_black_level_e blackLevel;

            AVOCControl.avoc_get_hdmi_black_level(0, out blackLevel, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Unknown values read as "AUTO"; the "OFF" start value is always overwritten, so this
            // method never returns "OFF".
            switch (blackLevel)
            {
                case avoc_hdmi_black_level_e.AVOC_HDMI_BLACK_LEVEL_AUTO: value = "AUTO"; break;
                case avoc_hdmi_black_level_e.AVOC_HDMI_BLACK_LEVEL_NORMAL: value = "NORMAL"; break;
                case avoc_hdmi_black_level_e.AVOC_HDMI_BLACK_LEVEL_LOW: value = "LOW"; break;
                default: value = "AUTO"; break;
            }
            return value;
        }

        public string GetDigitalCleanView()
        {
            string value = "OFF";
            avoc_digital_clean_view_e dcv;

            AVOCControl.avoc_get_digital_clean_view(0, out dcv, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // AUTO_VISUALIZATION is shortened to "AUTO_VISUAL", and unknown values read as "OFF".
            switch (dcv)
            {
                case avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_OFF: value = "OFF"; break;
                case avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_LOW: value = "LOW"; break;
                case avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_MEDIUM: value = "MEDIUM"; break;
                case avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_HIGH: value = "HIGH"; break;
                case avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_AUTO: value = "AUTO"; break;
                case avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_AUTO_VISUALIZATION: value = "AUTO_VISUAL"; break;
                case avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_DEMO: value = "DEMO"; break;
                default: value = "OFF"; break;
            }
            return value;
        }

        public avoc_led_clear_motion_e GetLedClearMotion()
        {
            avoc_led_clear_motion_e value;
            // Returns the raw enum with no string mapping, read with EZCAL_AVOC_NO_SAVE.
            AVOCControl.avoc_get_led_clear_motion(0, out value, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            return value;
        }

        /// <summary>
        /// Get Color Tone Mode
        /// </summary>
        public LibavocEnum.AvocColorToneModee GetColorTone()
        {
            LibavocEnum.AvocColorToneModee colortunemode;
            // Returns the enum as read; GetColorToneStr gives the keyword form.
            Avocd.AvocGetColorToneMode(out colortunemode, LibavocEnum.AvocSaveTypee.NoSaveData);
            return colortunemode;
        }

        public string GetColorToneStr()
        {
            LibavocEnum.AvocColorToneModee colortunemode;
            Avocd.AvocGetColorToneMode(out colortunemode, LibavocEnum.AvocSaveTypee.NoSaveData);

            // Maps KAvocColorTempModeNone to "OFF". Any other unlisted value, including the
            // Invalid mode that SetColorTone("None") writes, yields "None", so that pair
            // round-trips.
            switch (colortunemode)
            {
                case LibavocEnum.AvocColorToneModee.KAvocColorTempModeNone: return "OFF";
                case LibavocEnum.AvocColorToneModee.KAvocColorTempModeCool: return "COOL";
                case LibavocEnum.AvocColorToneModee.KAvocColorTempModeNormal: return "STANDARD";
                case LibavocEnum.AvocColorToneModee.KAvocColorTempModeWarm1: return "WARM1";
                case LibavocEnum.AvocColorToneModee.KAvocColorTempModeWarm2: return "WARM2";
                default: return "None";
            }
        }

        public void SetColorTone(LibavocEnum.AvocColorToneModee mode, bool isSave = true)
        {
            // isSave picks SaveData or NoSaveData, so a caller can apply a tone without persisting
            // it.
            Avocd.AvocSetColorToneMode(mode, isSave ? LibavocEnum.AvocSaveTypee.SaveData : LibavocEnum.AvocSaveTypee.NoSaveData);
        }

        // inputData: None, COOL, NORMAL, WARM1
        public int SetColorTone(string inputData, bool isSave = true)
        {
            FSLogger.Error($"SetColorTone. inputData: {inputData}, isSave: {isSave}");
            // Accepts the keywords GetColorToneStr produces, plus "NORMAL" as an alias for
            // STANDARD. "None" writes the Invalid mode, while "OFF" and any unknown text write the
            // None mode.
            switch (inputData)
            {
                case "None": SetColorTone(LibavocEnum.AvocColorToneModee.KAvocColorTempModeInvalid, isSave); break;
                case "OFF": SetColorTone(LibavocEnum.AvocColorToneModee.KAvocColorTempModeNone, isSave); break;
                case "COOL": SetColorTone(LibavocEnum.AvocColorToneModee.KAvocColorTempModeCool, isSave); break;
                case "STANDARD":
                case "NORMAL": SetColorTone(LibavocEnum.AvocColorToneModee.KAvocColorTempModeNormal, isSave); break;
                case "WARM1": SetColorTone(LibavocEnum.AvocColorToneModee.KAvocColorTempModeWarm1, isSave); break;
                case "WARM2": SetColorTone(LibavocEnum.AvocColorToneModee.KAvocColorTempModeWarm2, isSave); break;
                default: SetColorTone(LibavocEnum.AvocColorToneModee.KAvocColorTempModeNone, isSave); break;
            }

            // Always 0; the native call's outcome is not reported.
            return 0;
        }

        public int GetMotionLighting()
        {
            int value;
            // This call takes no save type, and the value is returned without mapping.
            AVOCControl.avoc_get_motion_lighting(0, out value);

            return value;
        }

        public int GetEcoSensor()
        {
            int value;
            // The argument order here puts the save type before the out value.
            AVOCControl.avoc_get_eco_sensor(0, avoc_save_type_e.EZCAL_AVOC_NO_SAVE, out value);

            return value;
        }

        public void SetEcoSensor(bool onOff)
        {
            // true is sent as 1 and false as 0, and the value is saved.
            AVOCControl.avoc_set_eco_sensor(0, avoc_save_type_e.EZCALAVOC_SAVE, onOff ? 1 : 0);
        }

        public int SetWhiteBalance(avoc_tpt_wb_s value)
        {
            // Each gain and offset is logged before the struct is passed by ref to the native
            // setter.
            FSLogger.Error("SetWhiteBalance");
            FSLogger.Error($"gain_r: {value.gain_r}");
            FSLogger.Error($"gain_g: {value.gain_g}");
            FSLogger.Error($"gain_b: {value.gain_b}");
            FSLogger.Error($"offset_r: {value.offset_r}");
            FSLogger.Error($"offset_g: {value.offset_g}");
            FSLogger.Error($"offset_b: {value.offset_b}");
            // The method always returns 0.
            AVOCControl.avoc_set_white_balance(0, ref value);
            return 0;
        }

        public avoc_tpt_wb_s GetWhiteBalanceRaw()
        {
            avoc_tpt_wb_s value;
            // Raw struct; GetWhiteBalance formats it as text.
            AVOCControl.avoc_get_white_balance(0, out value);
            return value;
        }

        public int ResetWhiteBalance()
        {
            // The native result is not checked, and 0 is always returned.
            AVOCControl.avoc_reset_white_balance(0);
            return 0;
        }

        public int SetColorSpaceConfig(avoc_color_space_custom_config_e value)
        {
            // Saved with EZCALAVOC_SAVE; 0 is returned whatever the native call does.
            AVOCControl.avoc_set_color_space_config(0, value, avoc_save_type_e.EZCALAVOC_SAVE);
            return 0;
        }

        public avoc_color_space_custom_config_e GetColorSpaceConfig()
        {
            avoc_color_space_custom_config_e value;
            // Read with EZCAL_AVOC_NO_SAVE, although the setter saves.
            AVOCControl.avoc_get_color_space_config(0, out value, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            return value;
        }

        /// <summary>
        /// color selects which custom color-space entry receives the RGB triple, and it is echoed
        /// back as the return value. Convert.ToInt64 only converts each component for the log line.
        /// </summary>
        public int SetColorSpaceCustom(int color, avoc_tpt_rgb_s value)
        {
            FSLogger.Error("SetColorSpaceCustom");
            FSLogger.Error($"color: {color}");
            FSLogger.Error($"r: {Convert.ToInt64(value.red)}, g: {Convert.ToInt64(value.green)}, b: {Convert.ToInt64(value.blue)}");
            AVOCControl.avoc_set_color_space_custom_rgb(0, color, value);
            return color;
        }

        public avoc_tpt_rgb_s GetColorSpaceCustomRaw(int color)
        {
            avoc_tpt_rgb_s value;
            AVOCControl.avoc_get_color_space_custom_rgb(0, color, out value);
            return value;
        }

        /// <summary>
        /// Writes and saves one channel of one 20-point interval; the string overload below calls
        /// this three times per interval.
        /// </summary>
        public int SetWhiteBalance20PInterval(int interval, avoc_rgb_e rgb, int value)
        {
            FSLogger.Error($"SetWhiteBalance20PInterval. interval: {interval}, rgb: {rgb}, value: {value}");
            AVOCControl.avoc_set_20p_white_balance_by_interval(0, interval, rgb, value, avoc_save_type_e.EZCALAVOC_SAVE);

            return value;
        }

        public void SetWhiteBalance20PInterval(string inputData)
        {
            // Expects "<20P value>/r,g,b/r,g,b/...", with 20 r,g,b groups, which is the layout
            // GetWhiteBalance20PInterval() produces. Fewer than 21 parts split on '/', or fewer
            // than 3 comma parts in a group, throws IndexOutOfRangeException. A trailing '/' only
            // adds an extra empty part, which is ignored.
            string[] values = inputData.Split("/");

            // The overall 20-point value is applied before any interval value.
            SetWhiteBalance20P(CommonHelper.ToInt32(values[0]));

            // Part index equals interval number: with "1/10,20,30/...", values[1] gives interval 1
            // red 10, green 20 and blue 30, which makes 60 channel writes in all.
            for (int interval = 1; interval <= 20; interval++)
            {
                string[] wb = values[interval].Split(",");
                SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_RED, CommonHelper.ToInt32(wb[0]));
                SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_GREEN, CommonHelper.ToInt32(wb[1]));
                SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_BLUE, CommonHelper.ToInt32(wb[2]));
            }
        }

        public int GetWhiteBalance20PIntervalRaw(int interval, avoc_rgb_e rgb)
        {
            int value;
            // This read passes EZCALAVOC_SAVE, like the other 20-point getters.
            AVOCControl.avoc_get_20p_white_balance_by_interval(0, interval, rgb, out value, avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public string GetWhiteBalance20PInterval()
        {
            // Builds the text the string setter parses: the 20-point value, then, for intervals 1
            // to 20, the three channel values, as in "1/10,20,30/11,21,31/...", ending with '/'.
            string retVal = GetWhiteBalance20P().ToString() + "/";

            for (int interval = 1; interval <= 20; interval++)
            {
                // Steps up from AVOC_RGB_RED while the numeric value stays below 3; the blue entry
                // closes each group with '/' and the others add ','.
                for (avoc_rgb_e rgb = avoc_rgb_e.AVOC_RGB_RED; (int)rgb < 3; rgb++)
                {
                    retVal += GetWhiteBalance20PIntervalRaw(interval, rgb).ToString();
                    if (rgb == avoc_rgb_e.AVOC_RGB_BLUE)
                        retVal += "/";
                    else
                        retVal += ",";
                }
            }
            return retVal;
        }

        public int SetWhiteBalance20P(int value)
        {
            // Saved with EZCALAVOC_SAVE; the requested value is returned.
            AVOCControl.avoc_set_20p_white_balance(0, value, avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int GetWhiteBalance20P()
        {
            int value;
            AVOCControl.avoc_get_20p_white_balance(0, out value, avoc_save_type_e.EZCALAVOC_SAVE);

            return value;
        }

        public int SetColorSpace(avoc_detail_color_space_e value)
        {
            // Saved; 0 is returned whatever the native call does.
            AVOCControl.avoc_set_color_space(0, value, avoc_save_type_e.EZCALAVOC_SAVE);

            return 0;
        }

        public avoc_detail_color_space_e GetColorSpace()
        {
            avoc_detail_color_space_e value;
            // This read passes EZCALAVOC_SAVE; GetColorSpaceStr builds on it.
            AVOCControl.avoc_get_color_space(0, out value, avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        /// <summary>
        /// Unlike the enum overload, this returns the native call's result rather than 0.
        /// </summary>
        public int SetColorSpace(string value)
        {
            avoc_detail_color_space_e ret = avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO;

            switch (value)
            {
                case "AUTO": ret = avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO; break;
                case "NATIVE": ret = avoc_detail_color_space_e.AVOC_COLOR_SPACE_NATIVE; break;
                case "CUSTOM": ret = avoc_detail_color_space_e.AVOC_COLOR_SPACE_CUSTOM; break;
                // The bad input is logged, but execution continues and the AVOC_COLOR_SPACE_AUTO
                // start value is still written.
                default: FSLogger.Error("Fail set SetColorSpace. Invalid value. value: " + value); break;
            }
            return AVOCControl.avoc_set_color_space(0, ret, avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public string GetColorSpaceStr()
        {
            string ret = null;
            avoc_detail_color_space_e value = GetColorSpace();

            // Any value outside AUTO, NATIVE and CUSTOM is logged and leaves ret as null, so
            // callers receive null.
            switch (value)
            {
                case avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO: ret = "AUTO"; break;
                case avoc_detail_color_space_e.AVOC_COLOR_SPACE_NATIVE: ret = "NATIVE"; break;
                case avoc_detail_color_space_e.AVOC_COLOR_SPACE_CUSTOM: ret = "CUSTOM"; break;
                default: FSLogger.Error($"Fail GetColorSpaceStr. Invalid value. ColorSpace: {value}"); break;
            }
            return ret;
        }

        public string GetWhiteBalance()
        {
            avoc_tpt_wb_s value = GetWhiteBalanceRaw();
            // Six comma-separated numbers: gain r, g and b, then offset r, g and b, as in
            // "128,128,128,0,0,0".
            return value.gain_r.ToString() + "," + value.gain_g.ToString() + "," + value.gain_b.ToString() + "," +
                value.offset_r.ToString() + "," + value.offset_g.ToString() + "," + value.offset_b.ToString();
        }

        public string GetPictureClarity()
        {
            string value = "";
            avoc_auto_motion_plus_e setValue;
            AVOCControl.avoc_get_auto_motion_plus(0, out setValue, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Unknown values read as "OFF"; the empty start value is always overwritten.
            switch (setValue)
            {
                case avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_OFF: value = "OFF"; break;
                case avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CLEAR: value = "CLEAR"; break;
                case avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_STANDARD: value = "STANDARD"; break;
                case avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_SMOOTH: value = "SMOOTH"; break;
                case avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CUSTOM: value = "CUSTOM"; break;
                default: value = "OFF"; break;
            }
            return value;
        }

        public void SetPictureClarity(string setValue)
        {
            FSLogger.Error("SetPictureClarity : " + setValue);
            // Only the five keywords GetPictureClarity returns are applied, each saved. Any other
            // text, or null, makes no native call at all.
            switch (setValue)
            {
                case "OFF": AVOCControl.avoc_set_auto_motion_plus(0, avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_OFF, avoc_save_type_e.EZCALAVOC_SAVE); break;
                case "CLEAR": AVOCControl.avoc_set_auto_motion_plus(0, avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CLEAR, avoc_save_type_e.EZCALAVOC_SAVE); break;
                case "STANDARD": AVOCControl.avoc_set_auto_motion_plus(0, avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_STANDARD, avoc_save_type_e.EZCALAVOC_SAVE); break;
                case "SMOOTH": AVOCControl.avoc_set_auto_motion_plus(0, avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_SMOOTH, avoc_save_type_e.EZCALAVOC_SAVE); break;
                case "CUSTOM": AVOCControl.avoc_set_auto_motion_plus(0, avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CUSTOM, avoc_save_type_e.EZCALAVOC_SAVE); break;
                default: break;
            }
        }

        public int GetBlurreduction()
        {
            char value;
            AVOCControl.avoc_get_blur_reduction(0, out value, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Same signed 16-bit decoding as GetBrightness, but read with EZCAL_AVOC_NO_SAVE.
            if (value > 32767)
            {
                return value - 65536;
            }
            return value;
        }

        public int GetJudderreduction()
        {
            char value;
            AVOCControl.avoc_get_juddler_reduction(0, out value, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Same signed 16-bit decoding as GetBrightness, read with EZCAL_AVOC_NO_SAVE.
            if (value > 32767)
            {
                return value - 65536;
            }
            return value;
        }

        public string GetLocaldimming()
        {
            string value = "";
            avoc_smart_led_e getSmartLedType;
            AVOCControl.avoc_get_smart_led(0, out getSmartLedType, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Unknown values read as "AUTO"; the empty start value is always overwritten.
            switch (getSmartLedType)
            {
                case avoc_smart_led_e.AVOC_SMART_LED_OFF: value = "OFF"; break;
                case avoc_smart_led_e.AVOC_SMART_LED_LOW: value = "LOW"; break;
                case avoc_smart_led_e.AVOC_SMART_LED_STANDARD: value = "STANDARD"; break;
                case avoc_smart_led_e.AVOC_SMART_LED_HIGH: value = "HIGH"; break;
                case avoc_smart_led_e.AVOC_SMART_LED_DEMO: value = "DEMO"; break;
                case avoc_smart_led_e.AVOC_SMART_LED_AUTO: value = "AUTO"; break;
                default: value = "AUTO"; break;
            }
            return value;
        }

        public void SetLocaldimming(string value)
        {
            avoc_smart_led_e setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_OFF;
            switch (value)
            {
                case "OFF": setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_OFF; break;
                case "LOW": setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_LOW; break;
                case "STANDARD": setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_STANDARD; break;
                case "HIGH": setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_HIGH; break;
                case "DEMO": setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_DEMO; break;
                case "AUTO": setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_AUTO; break;
                // Unrecognised text is applied as STANDARD, while an unknown value read by
                // GetLocaldimming becomes "AUTO", so the two directions fall back differently.
                default: setSmartLedType = avoc_smart_led_e.AVOC_SMART_LED_STANDARD; break;
            }
            AVOCControl.avoc_set_smart_led(0, setSmartLedType, avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public string GetFlimMode()
        {
            string value = "";
            avoc_film_mode_e getFilmMode;
            AVOCControl.avoc_get_film_mode(0, out getFilmMode, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Unknown values read as "OFF".
            switch (getFilmMode)
            {
                case avoc_film_mode_e.AVOC_FILM_MODE_OFF: value = "OFF"; break;
                case avoc_film_mode_e.AVOC_FILM_MODE_AUTO1: value = "AUTO1"; break;
                case avoc_film_mode_e.AVOC_FILM_MODE_AUTO2: value = "AUTO2"; break;
                case avoc_film_mode_e.AVOC_FILM_MODE_CINEMA_SMOOTH: value = "CINEMA_SMOOTH"; break;
                default: value = "OFF"; break;
            }
            return value;
        }

        public void SetCalibrationStatus(string value)
        {
            avoc_setting_on_off_e status = avoc_setting_on_off_e.AVOC_SETTING_OFF;
            // Matching is case-insensitive through ToUpperInvariant, and only "ON" turns the
            // status on; anything else writes OFF. A null value throws NullReferenceException
            // here, at the log line.
            FSLogger.Error("SetCalibrationStatus:" + value.ToUpperInvariant());
            switch (value.ToUpperInvariant())
            {
                case "OFF": status = avoc_setting_on_off_e.AVOC_SETTING_OFF; break;
                case "ON": status = avoc_setting_on_off_e.AVOC_SETTING_ON; break;
                default: status = avoc_setting_on_off_e.AVOC_SETTING_OFF; break;
            }
            // This call takes no save type; the status is the only argument.
            AVOCControl.avoc_set_ezcal_status(status);
        }

        public string GetCalibrationStatus()
        {
            avoc_setting_on_off_e value = avoc_setting_on_off_e.AVOC_SETTING_OFF;
            // Pre-set to OFF; any value other than ON reads as "OFF".
            AVOCControl.avoc_get_ezcal_status(out value);
            FSLogger.Error("getCalibrationStatus:" + value.ToString());
            string ret;
            switch (value)
            {
                case avoc_setting_on_off_e.AVOC_SETTING_OFF: ret = "OFF"; break;
                case avoc_setting_on_off_e.AVOC_SETTING_ON: ret = "ON"; break;
                default: ret = "OFF"; break;
            }
            return ret;
        }

        public bool GetAiIntelligentPicture()
        {
            bool ret, vconfValue;

            // Returns true only when the vconf read succeeds and the stored flag is true; a failed
            // read gives the same result as a flag that is off.
            ret = VconfHelper.GetVconfBool("db/aitech/enable", out vconfValue);
            if (!ret || vconfValue == false)
            {
                FSLogger.Error($"GetAiIntelligentPicture. return false. ret: {ret}, vconfValue: {vconfValue}");
                return false;
            }

            FSLogger.Error($"GetAiIntelligentPicture. return true. ret: {ret}, vconfValue: {vconfValue}");
            return true;
        }

        public bool SetAiIntelligentPicture(bool onOff)
        {
            FSLogger.Error($"SetAiIntelligentPicture. onOff: {onOff}");

            // Writes the same key that GetAiIntelligentPicture reads, and returns false if the
            // write fails.
            if (!VconfHelper.SetVconfBool("db/aitech/enable", onOff))
            {
                FSLogger.Error($"Fail to SetAiIntelligentPicture. onOff: {onOff}");
                return false;
            }

            return true;
        }

        public bool GetAiIntelligentSound()
        {
            bool ret, vconfValue;

            // Same rule as GetAiIntelligentPicture: a failed read and a false flag both return
            // false.
            ret = VconfHelper.GetVconfBool("db/aisound-app/ava_onoff_flag", out vconfValue);
            if (!ret || vconfValue == false)
            {
                FSLogger.Error($"GetAiIntelligentSound. return false. ret: {ret}, vconfValue: {vconfValue}");
                return false;
            }

            FSLogger.Error($"GetAiIntelligentSound. return true. ret: {ret}, vconfValue: {vconfValue}");
            return true;
        }

        public bool SetAiIntelligentSound(bool onOff)
        {
            FSLogger.Error($"SetAiIntelligentSound. onOff: {onOff}");

            // Writes the key GetAiIntelligentSound reads, and returns false if the write fails.
            if (!VconfHelper.SetVconfBool("db/aisound-app/ava_onoff_flag", onOff))
            {
                FSLogger.Error($"Fail to SetAiIntelligentSound. onOff: {onOff}");
                return false;
            }

            return true;
        }

        public int GetPictureEnhancer()
        {
            int value;
            // Reads the active enhancer mode as a raw int with EZCAL_AVOC_NO_SAVE.
            AVOCControl.avoc_get_enhancer_active_mode(out value, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error($"GetPictureEnhancer: {value}");
            return value;
        }

        public int SetPictureEnhancer(int value)
        {
            FSLogger.Error($"SetPictureEnhancer: {value}");
            // Saves the mode and returns the native call's result rather than the requested value.
            return AVOCControl.avoc_set_enhancer_active_mode(value, avoc_save_type_e.EZCALAVOC_SAVE);
        }
    }
}
