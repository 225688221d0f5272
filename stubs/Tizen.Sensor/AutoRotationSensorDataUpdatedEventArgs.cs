// Stand-in for the device's sensor framework (Tizen.Sensor): the accuracy of a reading, and the
// auto-rotation sensor's update (how the device stands now).
using System;

namespace Tizen.Sensor
{
    public enum SensorDataAccuracy
    {
        Undefined,
        Bad,
        Normal,
        Good,
        VeryGood,
    }

    public class AutoRotationSensorDataUpdatedEventArgs : EventArgs
    {
        public SensorDataAccuracy Accuracy { get; set; }

        public AutoRotationState Rotation { get; set; }
    }
}
