/*
 * Reads and writes motion sensor settings through the platform MotionSensor, opening sensor 0 in a
 * using block for each call so it is disposed afterwards. Sensitivity is kept between 1 and 3:
 * reading repairs a stored value outside that range by writing 2, and writing rejects such input
 * before the sensor is opened. A successful write sends a motion-detect KPI log. A separate method
 * turns the screen manager's motion-sensor timeout setting into a minutes string. Every method
 * catches exceptions, logs them and returns null or false.
 */
using Tizen.TV.System.Sensor;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class SensorUtil
    {
        /// <summary>
        /// Returns the sensor's name, or null when opening or reading the sensor throws.
        /// </summary>
        internal static string GetMotionSensorName()
        {
            string name = null;
            try
            {
                using (MotionSensor sensor = new MotionSensor(0))
                {
                    name = sensor?.Name;
                }
                ArtLog.E($"sensor name is {name}");
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
                return null;
            }
            return name;
        }

        /// <summary>
        /// Any exception from the support query is treated as unsupported.
        /// </summary>
        internal static bool IsMotionSensorSupported()
        {
            try
            {
                bool result = MotionSensor.IsSupported;
                ArtLog.E($"MotionSensor.IsSupported : {result}");
                return result;
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Example: a stored value of 5 or 0 is rewritten as 2 and the method returns 2 with true.
        /// When the sensor is unsupported or an error occurs, value is 0 and the result is false.
        /// </summary>
        public static bool GetMotionSensitivityValue(out int value)
        {
            value = 0;
            try
            {
                if (!IsMotionSensorSupported())
                {
                    ArtLog.E("Motion sensor is not supported!!!");
                    return false;
                }

                using (MotionSensor sensor = new MotionSensor(0))
                {
                    value = sensor.Sensitivity;

                    // Writing the default back keeps the device setting and the returned value the
                    // same.
                    if (value < 1 || value > 3) // 1 ~ 3 single digit value
                    {
                        value = sensor.Sensitivity = 2;
                        ArtLog.E($"set default value(2)! value: {value}, sensor.Sensitivity: {sensor.Sensitivity}");
                    }
                    ArtLog.E($"value: {value}, sensor.Sensitivity: {sensor.Sensitivity}");
                }
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }

            // Keeps the contract that a true result always comes with a value from 1 to 3.
            if (value >= 1 && value <= 3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false, without writing anything, when the sensor is unsupported or the value is
        /// outside 1 to 3.
        /// </summary>
        public static bool SetMotionSensitivityValue(int value)
        {
            try
            {
                if (!IsMotionSensorSupported())
                {
                    ArtLog.E("Motion sensor is not supported!!!");
                    return false;
                }
                ArtLog.I($"sensitivity : {value}");

                if (value < 1 || value > 3) // 1 ~ 3 single digit value
                {
                    return false;
                }

                using (MotionSensor sensor = new MotionSensor(0))
                {
                    sensor.Sensitivity = value;
                }

                // The KPI log is sent only after the write finished without an exception.
                KPILog.Instance.EV023_SETTING_MOTIONDETECT.MotionValue = value;
                KPILog.Instance.EV023_SETTING_MOTIONDETECT.SendKPILog(KPIServiceType.Art);
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Strings are minutes, for example TwoHours gives "120". An unknown value also gives "off"
        /// but returns false, so a caller can tell it apart from a real Off.
        /// </summary>
        public static bool GetMotionSensorSettingTimeString(ScreenManagerMotionSensorSettingValue value, out string time)
        {
            switch (value)
            {
                case ScreenManagerMotionSensorSettingValue.Off:
                    time = "off";
                    break;
                case ScreenManagerMotionSensorSettingValue.FiveMinutes:
                    time = "5";
                    break;
                case ScreenManagerMotionSensorSettingValue.FifteenMinutes:
                    time = "15";
                    break;
                case ScreenManagerMotionSensorSettingValue.ThirtyMinutes:
                    time = "30";
                    break;
                case ScreenManagerMotionSensorSettingValue.OneHour:
                    time = "60";
                    break;
                case ScreenManagerMotionSensorSettingValue.TwoHours:
                    time = "120";
                    break;
                case ScreenManagerMotionSensorSettingValue.FourHours:
                    time = "240";
                    break;
                default:
                    ArtLog.E("Invalid parameter");
                    time = "off";
                    return false;
            }
            return true;
        }
    }
}
