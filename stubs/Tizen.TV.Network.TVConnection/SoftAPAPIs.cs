// Stand-in for the TV's SoftAP (hotspot) tethering calls (Tizen.TV.Network.TVConnection): the
// hotspot's name, key and on/off state come from the run's settings `softap.ssid=...`,
// `softap.key=...`, `softap.enabled=0|1` (default 0); switching it prints `softap: enabled` or
// `softap: disabled` and keeps the new state.
using System;
using StubHost;

namespace Tizen.TV.Network.TVConnection
{
    public static class SoftAPAPIs
    {
        public static int TetheringGetSoftAPSSID(out string ssid)
        {
            ssid = Host.Setting("softap.ssid", "");
            return 0;
        }

        public static int TetheringGetSecurityKey(out string key)
        {
            key = Host.Setting("softap.key", "");
            return 0;
        }

        public static int TetheringIsSoftAPEnabled(ref int enabled)
        {
            enabled = Host.Setting("softap.enabled", "0") == "1" ? 1 : 0;
            return 0;
        }

        public static int TetheringEnableSoftAP() => Switch(true);

        public static int TetheringDisableSoftAP() => Switch(false);

        static int Switch(bool on)
        {
            lock (Host.Settings)
            {
                Host.Settings["softap.enabled"] = on ? "1" : "0";
            }
            Host.Print("softap", on ? "enabled" : "disabled");
            return 0;
        }
    }
}
