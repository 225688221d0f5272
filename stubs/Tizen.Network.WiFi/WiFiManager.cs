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

        /// <summary>The connected access point; null when none is connected.</summary>
        public static WiFiAP GetConnectedAP()
        {
            return ConnectionState == WiFiConnectionState.Connected ? new WiFiAP() : null;
        }
    }
}
