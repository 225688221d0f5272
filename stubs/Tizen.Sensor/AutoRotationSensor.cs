// Stand-in for the device's auto-rotation sensor (Tizen.Sensor.AutoRotationSensor): how the
// device stands. Whether it has one, and the angle it reads, come from the settings
// `sensor.autorotation.supported=true` and `sensor.autorotation.rotation=Degree_0|Degree_90|Degree_180|Degree_270`
// (default: none, Degree_0).
using System;
using StubHost;

namespace Tizen.Sensor
{
    public enum AutoRotationState
    {
        Degree_0,
        Degree_270,
        Degree_90,
        Degree_180,
    }

    public class AutoRotationSensor : IDisposable
    {
        public AutoRotationSensor(int index)
        {
        }

        public AutoRotationSensor()
        {
        }

        /// <summary>How sure the sensor is of its reading: the setting sensor.autorotation.accuracy (default Good).</summary>
        public SensorDataAccuracy Accuracy
            => Enum.TryParse(Host.Setting("sensor.autorotation.accuracy", ""), true, out SensorDataAccuracy a) ? a : SensorDataAccuracy.Good;

        /// <summary>Raised when the device turns (never, in a run: the angle comes from the settings).</summary>
        public event EventHandler<AutoRotationSensorDataUpdatedEventArgs> DataUpdated;

        public static bool IsSupported => Host.Setting("sensor.autorotation.supported", "false") == "true";

        bool sensing;

        public AutoRotationState Rotation
            => Enum.TryParse(Host.Setting("sensor.autorotation.rotation", ""), true, out AutoRotationState s) ? s : AutoRotationState.Degree_0;

        public void Start() => sensing = true;

        public void Dispose() => sensing = false;
    }
}
