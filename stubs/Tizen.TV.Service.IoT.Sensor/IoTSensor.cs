// Stand-in for the TV's IoT sensor service (Tizen.TV.Service.IoT.Sensor): whether each of the TV's
// sensors (sound, light, proximity, temperature/humidity) is active for the IoT cloud. A sensor's
// state comes from the setting iot.sensor.<type>=1|0 (default 0) and can be set (prints
// `iot-sensor: <type>=<value>`); the registered activation callbacks are told of each change.
// Called members only.
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.Service.IoT.Sensor
{
    public delegate void Callback(IntPtr userData);

    public static class IoTSensor
    {
        public enum SensorType
        {
            SOUND,
            LIGHT,
            Proximity,
            TemperatureHumidity,
        }

        static readonly Dictionary<SensorType, bool> values = new Dictionary<SensorType, bool>();
        static readonly Dictionary<Callback, IntPtr> callbacks = new Dictionary<Callback, IntPtr>();

        public static bool GetSensorActiveValue(SensorType type)
        {
            lock (values)
            {
                return values.TryGetValue(type, out bool v) ? v : Host.Setting("iot.sensor." + type) == "1";
            }
        }

        public static bool SetSensorActiveValue(SensorType type, bool value)
        {
            List<KeyValuePair<Callback, IntPtr>> toCall;
            lock (values)
            {
                values[type] = value;
                toCall = new List<KeyValuePair<Callback, IntPtr>>(callbacks);
            }
            Host.Print("iot-sensor", type + "=" + (value ? 1 : 0));
            foreach (var c in toCall)
            {
                c.Key(c.Value);
            }
            return true;
        }

        public static bool RegisterSensorActivationCallback(Callback callback, IntPtr userData)
        {
            if (callback == null)
            {
                return false;
            }
            lock (values)
            {
                callbacks[callback] = userData;
            }
            return true;
        }

        public static bool UnregisterSensorActivationCallback(Callback callback)
        {
            lock (values)
            {
                return callback != null && callbacks.Remove(callback);
            }
        }
    }
}
