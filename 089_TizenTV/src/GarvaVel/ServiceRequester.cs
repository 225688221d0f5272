/*
 * Holds fixed display strings for the unassigned room and for IR device types, plus IrDeviceParam,
 * whose properties map to camelCase JSON keys such as "codeset" and "deviceType".
 */
using System.Runtime.CompilerServices;
using static Interop;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    public class RoomName
    {
        /// <summary>
        /// Is static readonly, unlike the const strings below, so other assemblies read the value
        /// at run time instead of copying it in at compile time.
        /// </summary>
        public static readonly string NoRoomAssigned = "No room assigned";
    }

    public class IrDeviceTypeString {
        public const string AirConditioner = "Air Conditioner";

        public const string Fan = "Fan";

        public const string AirPurifier = "Air Purifier";

        public const string Humidifier = "Humidifier";

        public const string RobotVacuumCleaner = "Robot Vacuum Cleaner";
    }


    public class IrDeviceParam {
        [JsonProperty("codeset")]
        public string Codeset { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Defaults to an empty string, so a fresh instance serializes "detectionType" as "" rather
        /// than null.
        /// </summary>
        [JsonProperty("detectionType")]
        public string DetectionType { get; set; } = string.Empty;

        [JsonProperty("visible")]
        public bool Visible { get; set; }

        [JsonProperty("controlState")]
        public int ControlState { get; set; }

        [JsonProperty("index")]
        public int Index { get; set; }

        public override string ToString() {
            return $"{{Codeset:{Codeset}, Name:{Name}, DeviceType:{DeviceType}, DetectionType:{DetectionType}, Visible:{Visible}, ControlState:{ControlState}, Index:{Index}}}";
        }
    }
}
