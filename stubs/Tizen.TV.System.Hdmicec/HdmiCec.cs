// Stand-in for the TV's HDMI-CEC service (Tizen.TV.System.Hdmicec): what the CEC bus reports
// comes from the settings: hdmicec.receiver.<port>=1 when only an AV receiver answers on the
// port, hdmicec.seconddepth=1 when a device behind it can be reached, hdmicec.activesource=1 when
// a device on the bus is the active source.
using StubHost;

namespace Tizen.TV.System.Hdmicec
{
    public static class HdmiCec
    {
        /// <summary>Switches the connected receiver on over HDMI-CEC (printed: "hdmicec: CecSetReceiverOn").</summary>
        public static int CecSetReceiverOn()
        {
            Host.Print("hdmicec", "CecSetReceiverOn");
            return 0;
        }

        public static int CecIsOnlyReceiverConnected(int port)
        {
            return int.TryParse(Host.Setting("hdmicec.receiver." + port, "0"), out int v) ? v : 0;
        }

        /// <summary>1 when a CEC device is the active source, else 0.</summary>
        public static int CecHasActiveSource()
        {
            return int.TryParse(Host.Setting("hdmicec.activesource", "0"), out int v) ? v : 0;
        }

        public static int CecCheckIsSecondDepthAvailable()
        {
            return int.TryParse(Host.Setting("hdmicec.seconddepth", "0"), out int v) ? v : 0;
        }
    }
}
