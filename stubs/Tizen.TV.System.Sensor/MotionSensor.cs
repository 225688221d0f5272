// Stand-in for the TV's motion sensor (Tizen.TV.System.Sensor.MotionSensor): present when the run's
// settings say sensor.motion=true; its name is sensor.motion.name; its sensitivity (1..3) starts at
// sensor.motion.sensitivity (default 2) and is kept for the run; a change prints
// `sensor: motion sensitivity <n>`.
using System;

namespace Tizen.TV.System.Sensor
{
    public class MotionSensor : IDisposable
    {
        static int? sensitivity;

        public MotionSensor(int index = 0)
        {
            if (!IsSupported)
            {
                throw new NotSupportedException("no motion sensor");
            }
            Index = index;
        }

        public static bool IsSupported => string.Equals(StubHost.Host.Setting("sensor.motion", "false"), "true", StringComparison.OrdinalIgnoreCase);

        public int Index { get; }

        public string Name => StubHost.Host.Setting("sensor.motion.name", "motion");

        public int Sensitivity
        {
            get => sensitivity ?? (int.TryParse(StubHost.Host.Setting("sensor.motion.sensitivity", "2"), out int value) ? value : 2);
            set
            {
                sensitivity = value;
                StubHost.Host.Print("sensor", "motion sensitivity " + value);
            }
        }

        public void Dispose()
        {
        }
    }
}
