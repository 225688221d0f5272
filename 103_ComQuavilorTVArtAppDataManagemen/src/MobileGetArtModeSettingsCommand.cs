/*
 * Builds the reply to an art-mode settings request. Execute collects five per-setting objects,
 * each built by its own helper, into an array whose JSON text becomes the "data" field of the
 * common response sent through IoTServerControl. Each helper reads one setting from ArtScreenAPI,
 * SensorUtil or a vconf key and writes every value as a string. On a failed read a helper sets
 * "value" to "false" and omits min, max or valid_values. GetOffTimeString is public and static,
 * and GetMotionTimerJson uses it both to read the current off timer and to list the choices.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetArtModeSettingsCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Maps an off-timer setting to its minutes as text; for example, After2Hours gives "120"
        /// and Off gives "off". Any other value also yields "off" but returns false, so callers can
        /// tell it was not recognised.
        /// </summary>
        public static bool GetOffTimeString(OffTimerValue value, out string time)
        {
            switch (value)
            {
                case OffTimerValue.After4Hours:
                    time = "240";
                    break;
                case OffTimerValue.After3Hours:
                    time = "180";
                    break;
                case OffTimerValue.After2Hours:
                    time = "120";
                    break;
                case OffTimerValue.After1Hour:
                    time = "60";
                    break;
                case OffTimerValue.Off:
                    time = "off";
                    break;
                default:
                    ArtLog.E("Invalid parameter");
                    time = "off";
                    return false;
            }
            return true;
        }

        public MobileGetArtModeSettingsCommand(string data)
            : base(data)
        {
        }

        override public void Execute()
        {
            ArtLog.I("MobileGetArtModeSettings Execute");

            var json = GetCommonResponse();
            var jarray = new JArray();

            jarray.Add(GetBrightnessJson());
            jarray.Add(GetColorToneJson());
            jarray.Add(GetMotionSensitivityJson());
            jarray.Add(GetMotionTimerJson());
            jarray.Add(GetBrightnessSensorJson());
            // The array is stored as its JSON text, so "data" is a string field. The item order
            // above is the order the client receives.
            json["data"] = jarray.ToString();

            string sendMessage = json.ToString();
            ArtLog.I($"MobileGetBrightnessCommand Execute - sendMessage : {sendMessage}");
            IoTServerControl.Instance.Send(sendMessage);
        }

        private JObject GetBrightnessJson()
        {
            var jObj = new JObject { { "item", "brightness" } };

            int value;
            int min;
            int max;
            // Both calls must succeed. Because of ||, the range is not queried once the value read
            // fails.
            if (!ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.Brightness, out value) ||
                !ArtScreenAPI.GetPictureSettingRange(ScreenManagerAmbientPictureSetting.Brightness, out min, out max))
            {
                ArtLog.E("GetVconfInt false");
                jObj["value"] = "false";
                return jObj;
            }

            jObj["value"] = value.ToString();
            jObj["min"] = min.ToString();
            jObj["max"] = max.ToString();
            return jObj;
        }

        /// <summary>
        /// Same pattern as GetBrightnessJson, for ColorTemp, under the item name color_temperature.
        /// </summary>
        private JObject GetColorToneJson()
        {
            var jObj = new JObject { { "item", "color_temperature" } };

            int value;
            int min;
            int max;
            if (!ArtScreenAPI.GetPictureSetting(ScreenManagerAmbientPictureSetting.ColorTemp, out value) ||
                !ArtScreenAPI.GetPictureSettingRange(ScreenManagerAmbientPictureSetting.ColorTemp, out min, out max))
            {
                ArtLog.E("GetVconfInt false");
                jObj["value"] = "false";
                return jObj;
            }

            jObj["value"] = value.ToString();
            jObj["min"] = min.ToString();
            jObj["max"] = max.ToString();
            return jObj;
        }

        private JObject GetMotionSensitivityJson()
        {
            var jObj = new JObject { { "item", "motion_sensitivity" } };

            int value;
            if (!SensorUtil.GetMotionSensitivityValue(out value))
            {
                ArtLog.E("GetMotionSensitivityValue false");
                jObj["value"] = "false";
                return jObj;
            }

            jObj["value"] = value.ToString();
            // The range is fixed at 1 to 3 here rather than read from the device.
            jObj["min"] = 1.ToString();
            jObj["max"] = 3.ToString();
            return jObj;
        }

        private JObject GetMotionTimerJson()
        {
            var jObj = new JObject { { "item", "motion_timer" } };

            var uniqueValidValues = new List<string>();
            var jValidValues = new JArray();

            // With a motion sensor, the timer comes from the screen manager's motion sensor
            // setting. Without one, it falls back to the off-timer vconf key, with a different set
            // of choices.
            if (SensorUtil.IsMotionSensorSupported())
            {
                var value = ScreenManagerMotionSensorSettingValue.PARK_DELAY_NEVER;
                if (!ArtScreenAPI.GetMotionSensorSettingValue(ref value) ||
                    !SensorUtil.GetMotionSensorSettingTimeString(value, out string stringValue))
                {
                    ArtLog.E("GetVconfInt false");
                    jObj["value"] = "false";
                    return jObj;
                }

                jObj["value"] = stringValue;

                // Enum values 0 through 6 are each converted to their time strings.
                // uniqueValidValues drops repeats, so valid_values keeps first-seen order.
                for (int i = 0; i < 7; i++)
                {
                    SensorUtil.GetMotionSensorSettingTimeString((ScreenManagerMotionSensorSettingValue)i, out string timerValue);

                    if (!uniqueValidValues.Contains(timerValue))
                    {
                        jValidValues.Add(timerValue);
                        uniqueValidValues.Add(timerValue);
                    }
                }
            }
            else
            {
                int offTimerValue = 0;
                if (!VconfKeyUtil.GetVconfInt("db/art-app/settings/offtimer", out offTimerValue) ||
                    !GetOffTimeString((OffTimerValue)offTimerValue, out string offTimerString))
                {
                    ArtLog.E("GetVconfInt false");
                    jObj["value"] = "false";
                    return jObj;
                }

                jObj["value"] = offTimerString;

                // Integers 0 through 4 are cast to OffTimerValue. Those GetOffTimeString rejects
                // are skipped, and repeats are dropped as above.
                for (int i = 0; i <= 4; i++)
                {
                    if (GetOffTimeString((OffTimerValue)i, out string timerValue) &&
                        !uniqueValidValues.Contains(timerValue))
                    {
                        jValidValues.Add(timerValue);
                        uniqueValidValues.Add(timerValue);
                    }
                }
            }

            // Reached only when the current value was read; the early failure returns carry no
            // valid_values.
            jObj["valid_values"] = jValidValues.ToString();
            return jObj;
        }

        private JObject GetBrightnessSensorJson()
        {
            var jObj = new JObject { { "item", "brightness_sensor_setting" } };

            if (!ArtScreenAPI.GetBrightnessSensorSettingValue(out int value))
            {
                ArtLog.E("GetVconfInt false");
                jObj["value"] = "false";
                return jObj;
            }

            // Only BRIGHTNESS_SENSOR_OFF reports "off"; any other integer is reported "on".
            jObj["value"] = (value == (int)ScreenManagerAmbientBrightnessSensorSettingValue.BRIGHTNESS_SENSOR_OFF) ? "off" : "on";
            return jObj;
        }

        override public string ToString()
        {
            return "MobileGetArtModeSettingsCommand thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
