// Stand-in for the platform's Bluetooth devices (Tizen.Network.Bluetooth): all the bonded devices,
// whether each is connected and its class of device. From the settings: bluetooth.bonded (the
// addresses), bluetooth.<address>.connected=1 (default not connected), bluetooth.<address>.class=
// <major>,<minor> (the class of device numbers; default 0,0).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StubHost;

namespace Tizen.Network.Bluetooth
{
    public static partial class BluetoothAdapter
    {
        public static IEnumerable<BluetoothDevice> GetBondedDevices()
        {
            return (Host.Setting("bluetooth.bonded") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(address => new BluetoothDevice(address)).ToList();
        }
    }

    public partial class BluetoothDevice
    {
        public bool IsConnected => Host.Setting("bluetooth." + Address + ".connected") == "1";

        public BluetoothClass Class
        {
            get
            {
                var parts = (Host.Setting("bluetooth." + Address + ".class") ?? "0,0").Split(',');
                int major = parts.Length > 0 && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int ma) ? ma : 0;
                int minor = parts.Length > 1 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int mi) ? mi : 0;
                return new BluetoothClass((BluetoothMajorDeviceClassType)major, (BluetoothMinorDeviceClassType)minor);
            }
        }
    }

    /// <summary>A device's class of device: its major and minor class numbers.</summary>
    public class BluetoothClass
    {
        internal BluetoothClass(BluetoothMajorDeviceClassType major, BluetoothMinorDeviceClassType minor)
        {
            MajorDeviceClassType = major;
            MinorDeviceClassType = minor;
        }

        public BluetoothMajorDeviceClassType MajorDeviceClassType { get; }

        public BluetoothMinorDeviceClassType MinorDeviceClassType { get; }
    }

    /// <summary>The class of device's major class (kept as its number).</summary>
    public enum BluetoothMajorDeviceClassType
    {
        Misc = 0,
    }

    /// <summary>The class of device's minor class (kept as its number).</summary>
    public enum BluetoothMinorDeviceClassType
    {
        Uncategorized = 0,
    }
}
