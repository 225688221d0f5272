// Stand-in for the platform's Bluetooth adapter (Tizen.Network.Bluetooth): the TV's own adapter.
// Called members only: its address, from the setting bluetooth.address.
using StubHost;

namespace Tizen.Network.Bluetooth
{
    public static class BluetoothAdapter
    {
        public static string Address => Host.Setting("bluetooth.address", "00:00:00:00:00:00");
    }
}
