/*
 * A plain data holder for one device: its id, name, subtype and network type are serialized with
 * Newtonsoft.Json, while the live device object and its icon are excluded.
 */
using ZenlaLix.AppCoreData;
using Newtonsoft.Json;
using ZenlaLix.Common;

namespace MimeVex.STComponent.Popups
{
    internal class DeviceInfo
    {
        public enum DeviceNetworkType
        {
            SEARCHING,
            WIFI,
            BLE,
            BT,
            IR,
            ZIGBEE,
            EMPTY

        }

        [JsonProperty]
        public string DeviceId { get; set; }
        /// <summary>
        /// This has no attribute, but the class does not opt in to explicit member serialization,
        /// so Newtonsoft.Json still writes it as a public property, by default as the enum's
        /// integer value.
        /// </summary>
        public DeviceNetworkType NetworkType { get; set; }
        [JsonProperty]
        public string DeviceName { get; set; }
        [JsonProperty]
        public string SubDeviceType { get; set; }
        [JsonIgnore]
        public IScanableDevice Device { get; set; }
        [JsonIgnore]
        public DeviceIcon IconInfo { get; set; }
    }
}
