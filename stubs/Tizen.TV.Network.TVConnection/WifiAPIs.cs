// Stand-in for the TV's Wi-Fi power control (Tizen.TV.Network.TVConnection.WifiAPIs): the state is
// the setting wifi.power (1 on, default 0); turning it on or off is printed (`wifi: on|off`).
using StubHost;

namespace Tizen.TV.Network.TVConnection
{
    public static class WifiAPIs
    {
        public static int GetWifiState(ref int state)
        {
            state = int.TryParse(Host.Setting("wifi.power", "0"), out int v) ? v : 0;
            return 0;
        }

        public static int SetWifiState(bool on)
        {
            lock (Host.Settings)
            {
                Host.Settings["wifi.power"] = on ? "1" : "0";
            }
            Host.Print("wifi", on ? "on" : "off");
            return 0;
        }
    }
}
