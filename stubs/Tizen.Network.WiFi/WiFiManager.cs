// Stand-in for the platform's Wi-Fi manager (Tizen.Network.WiFi): the connected access point and
// its signal come from the run's settings:
//   wifi.state=Failure|Disconnected|Association|Configuration|Connected   (default Disconnected)
//   wifi.essid=<name>   wifi.rssi=<dBm, default -50>   wifi.rssi_level=0..4 (default 3)
// No access point is connected unless wifi.state is Connected (or wifi.essid is set).
using System;
using StubHost;

namespace Tizen.Network.WiFi
{
    public enum WiFiConnectionState
    {
        Failure = -1,
        Disconnected = 0,
        Association = 1,
        Configuration = 2,
        Connected = 3,
    }

    public enum WiFiRssiLevel
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Level0 = Zero,
        Level1 = One,
        Level2 = Two,
        Level3 = Three,
        Level4 = Four,
    }

    public class WiFiNetwork
    {
        public string Essid => Host.Setting("wifi.essid", "");
        public int Rssi => int.TryParse(Host.Setting("wifi.rssi", "-50"), out var r) ? r : -50;
        public WiFiRssiLevel RssiLevel => int.TryParse(Host.Setting("wifi.rssi_level", "3"), out var l) && l >= 0 && l <= 4 ? (WiFiRssiLevel)l : WiFiRssiLevel.Three;
    }

    public class WiFiAP : IDisposable
    {
        public WiFiNetwork NetworkInformation { get; } = new WiFiNetwork();

        public void Dispose()
        {
        }
    }

    public static class WiFiManager
    {
        public static WiFiConnectionState ConnectionState
        {
            get
            {
                string fallback = Host.Setting("wifi.essid") != null ? "Connected" : "Disconnected";
                return Enum.TryParse<WiFiConnectionState>(Host.Setting("wifi.state", fallback), true, out var s) ? s : WiFiConnectionState.Disconnected;
            }
        }

        /// <summary>The connection state changes; the run's settings do not change during a run, so
        /// subscribers are kept and not called.</summary>
        public static event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>The Wi-Fi device turns on or off (never during a run).</summary>
        public static event EventHandler<DeviceStateChangedEventArgs> DeviceStateChanged;

        /// <summary>The signal level changes (never during a run).</summary>
        public static event EventHandler<RssiLevelChangedEventArgs> RssiLevelChanged;

        /// <summary>The networks set up on the TV: setting wifi.configurations=essid,essid,...</summary>
        public static global::System.Collections.Generic.IEnumerable<WiFiConfiguration> GetWiFiConfigurations()
        {
            var list = new global::System.Collections.Generic.List<WiFiConfiguration>();
            foreach (string essid in (Host.Setting("wifi.configurations") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                list.Add(new WiFiConfiguration(essid));
            }
            return list;
        }

        /// <summary>The connected access point; null when none is connected.</summary>
        public static WiFiAP GetConnectedAP()
        {
            return ConnectionState == WiFiConnectionState.Connected ? new WiFiAP() : null;
        }
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public WiFiConnectionState State { get; internal set; }

        public WiFiAP AP { get; internal set; }
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        public bool State { get; internal set; }
    }

    public class RssiLevelChangedEventArgs : EventArgs
    {
        public WiFiRssiLevel Level { get; internal set; }
    }

    /// <summary>A network set up on the TV.</summary>
    public class WiFiConfiguration
    {
        public WiFiConfiguration(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
