// Stand-in for the platform's connection manager (Tizen.Network.Connection): the current
// connection comes from the run's settings:
//   network.type=Disconnected|Wifi|Cellular|Ethernet|Bluetooth   (default Disconnected)
//   network.state=Deactivated|Disconnected|Association|Configuration|Connected
//                 (default Connected for a type other than Disconnected)
//   network.ip=<the device's IPv4 address> (default 127.0.0.1), network.ipv6=<IPv6> (default ::1)
using System;
using StubHost;

namespace Tizen.Network.Connection
{
    public enum ConnectionType
    {
        Disconnected = 0,
        Wifi = 1,
        Cellular = 2,
        Ethernet = 3,
        Bluetooth = 4,
        NetProxy = 5,
        WiFi = Wifi,
    }

    public enum ConnectionState
    {
        Deactivated = 0,
        Disconnected = 1,
        Connected = 2,
        Association = 3,
        Configuration = 4,
    }

    public class ConnectionTypeEventArgs : EventArgs
    {
        internal ConnectionTypeEventArgs(ConnectionType type)
        {
            ConnectionType = type;
        }

        public ConnectionType ConnectionType { get; }
    }

    /// <summary>A change of the Ethernet cable (no stand-in changes it).</summary>
    public class EthernetCableStateEventArgs : EventArgs
    {
    }

    /// <summary>A change of the IP or proxy address (no stand-in changes it).</summary>
    public class AddressEventArgs : EventArgs
    {
    }

    public enum AddressFamily
    {
        IPv4 = 0,
        IPv6 = 1,
    }

    /// <summary>The connection the device uses now.</summary>
    public class ConnectionItem
    {
        internal ConnectionItem(ConnectionType type, ConnectionState state)
        {
            Type = type;
            State = state;
        }

        public ConnectionType Type { get; }
        public ConnectionState State { get; }
    }

    public static class ConnectionManager
    {
        public static event EventHandler<ConnectionTypeEventArgs> ConnectionTypeChanged;
        public static event EventHandler<EthernetCableStateEventArgs> EthernetCableStateChanged;
        public static event EventHandler<AddressEventArgs> IPAddressChanged;
        public static event EventHandler<AddressEventArgs> ProxyAddressChanged;

        /// <summary>The device's address: setting network.ip (IPv4, default 127.0.0.1) or network.ipv6 (default ::1).</summary>
        public static global::System.Net.IPAddress GetIPAddress(AddressFamily family)
        {
            return global::System.Net.IPAddress.Parse(family == AddressFamily.IPv6 ? Host.Setting("network.ipv6", "::1") : Host.Setting("network.ip", "127.0.0.1"));
        }

        public static ConnectionItem CurrentConnection
        {
            get
            {
                var type = Enum.TryParse<ConnectionType>(Host.Setting("network.type", "Disconnected"), true, out var t) ? t : ConnectionType.Disconnected;
                var fallback = type == ConnectionType.Disconnected ? ConnectionState.Disconnected : ConnectionState.Connected;
                var state = Enum.TryParse<ConnectionState>(Host.Setting("network.state", fallback.ToString()), true, out var s) ? s : fallback;
                return new ConnectionItem(type, state);
            }
        }
    }
}
