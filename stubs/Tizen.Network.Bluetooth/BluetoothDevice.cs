// Stand-in for the platform's Bluetooth devices (Tizen.Network.Bluetooth): a bonded (paired)
// device and its HID profile. The bonded devices are the setting bluetooth.bonded (addresses,
// comma separated; default none). Disconnecting a HID device prints "bluetooth: Disconnect
// <address>" and reports it disconnected.
using System;
using System.Linq;
using StubHost;

namespace Tizen.Network.Bluetooth
{
    public static partial class BluetoothAdapter
    {
        /// <summary>The bonded device of that address; an address that is not bonded throws, as the platform does.</summary>
        public static BluetoothDevice GetBondedDevice(string address)
        {
            var bonded = (Host.Setting("bluetooth.bonded") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (!bonded.Contains(address))
            {
                throw new InvalidOperationException("Not bonded: " + address);
            }
            return new BluetoothDevice(address);
        }
    }

    public partial class BluetoothDevice
    {
        internal BluetoothDevice(string address)
        {
            Address = address;
        }

        public string Address { get; }

        /// <summary>The device's profile of that kind (HID).</summary>
        public T GetProfile<T>() where T : BluetoothProfile
        {
            if (typeof(T) == typeof(BluetoothHid))
            {
                return (T)(BluetoothProfile)new BluetoothHid(this);
            }
            return null;
        }
    }

    public abstract class BluetoothProfile
    {
        internal BluetoothProfile(BluetoothDevice device)
        {
            RemoteAddress = device.Address;
        }

        public string RemoteAddress { get; }
    }

    public class HidConnectionStateChangedEventArgs : EventArgs
    {
        public HidConnectionStateChangedEventArgs(int result, bool isConnected, string address)
        {
            Result = result;
            IsConnected = isConnected;
            Address = address;
        }

        public int Result { get; }

        public bool IsConnected { get; }

        public string Address { get; }
    }

    /// <summary>A device's HID profile (a remote control, keyboard ...).</summary>
    public class BluetoothHid : BluetoothProfile
    {
        internal BluetoothHid(BluetoothDevice device) : base(device)
        {
        }

        public event EventHandler<HidConnectionStateChangedEventArgs> HidConnectionStateChanged;

        public void Disconnect()
        {
            Host.Print("bluetooth", "Disconnect " + RemoteAddress);
            HidConnectionStateChanged?.Invoke(this, new HidConnectionStateChangedEventArgs(0, false, RemoteAddress));
        }
    }
}
