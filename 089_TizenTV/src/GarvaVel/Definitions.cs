using System;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Internal connection states. WaitingConnected has no counterpart in the public ServiceStates.
    /// </summary>
    internal enum States
    {
        Initial,
        ServiceAvailable,
        ServiceUnavailable,
        WaitingConnected
    }

    /// <summary>
    /// Each member is one bit, so values combine with bitwise OR. StringEnumConverter writes a
    /// combination as a comma-separated list of names, for example Ir | Ble is written as "Ir,
    /// Ble".
    /// </summary>
    [Flags]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceTypes
    {
        /// <summary>
        /// UPnP-protocol based A/V Contents.
        /// </summary>
        SmartThings = 0x1,
        /// <summary>
        /// InfraRed-protocol, IrService.
        /// </summary>
        Ir = 0x2,
        /// <summary>
        /// Bluetooth-protocol, Bluetooth 2.0 standard protocol.
        /// </summary>
        BT = 0x4,
        /// <summary>
        /// Bluetooth-protocol, Bluetooth 4.1 low-energy protocol.
        /// </summary>
        Ble = 0x8,
        /// <summary>
        /// Wifi-protocol.
        /// </summary>
        Wifi = 0x10,
        /// <summary>
        /// Service source list.
        /// </summary>
        SourceList = 0x20,
        /// <summary>
        /// Service Hub.
        /// </summary>
        Hub = 0x40,
        /// <summary>
        /// Limited.
        /// </summary>
        Limited = 0x80,

        /// <summary>
        /// All service types.
        /// </summary>
        All = 0x7F
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceStates
    {
        /// <summary>
        /// Service is available.
        /// </summary>
        ServiceAvailable,
        /// <summary>
        /// Service is unavailable.
        /// </summary>
        ServiceUnavailable
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SourceType
    {
        /// <summary>
        /// Source is none specified.
        /// </summary>
        None = 0,
        /// <summary>
        /// Input source is usb device.
        /// </summary>
        Usb,
        /// <summary>
        /// Input source is HDMI device.
        /// </summary>
        Hdmi,
        /// <summary>
        /// Input source is HDMI speaker device.
        /// </summary>
        HdmiSpeaker,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SoundOutput
    {
        /// <summary>
        /// There is no sound output.
        /// </summary>
        None = 0,
        /// <summary>
        /// The sound outputs from tv.
        /// </summary>
        TvSpeaker,
        /// <summary>
        /// The sound outputs from speaker.
        /// </summary>
        HdmiSpeaker,
        /// <summary>
        /// The sound outputs from the other devices.
        /// </summary>
        OtherSpeaker,
        // Names the IoT apps (071, 087) use.
        Tv = TvSpeaker
    }

    /// <summary>
    /// The numbers are set explicitly, so a stored or exchanged value keeps its meaning if members
    /// are reordered. Unknown is 0, the value of an unset field.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum WifiLockerUserSettingType
    {
        Unknown = 0,
        Allow = 1,
        Deny = 2,
    }
    /// <summary>
    /// Sequential layout keeps the field order as declared. Native code reads this order, so the
    /// fields must not be reordered.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct bytes_t
    {
        internal byte[] bytes;
        /// <summary>
        /// Byte count, kept alongside the array for the native side.
        /// </summary>
        internal uint size;
    }
    [StructLayout(LayoutKind.Sequential)]
    internal struct c_string_t
    {
        /// <summary>
        /// Points to text in memory outside the managed heap. The size gives its length, so reads
        /// do not rely on a terminator.
        /// </summary>
        internal IntPtr cPtr;
        internal uint size;
    }
}
