// Stand-in for the platform's Bluetooth adapter (Tizen.Network.Bluetooth): the TV's own adapter.
// Called members only: its address, from the setting bluetooth.address.
using StubHost;

namespace Tizen.Network.Bluetooth
{
    public static partial class BluetoothAdapter
    {
        public static string Address => Host.Setting("bluetooth.address", "00:00:00:00:00:00");

        /// <summary>Whether the adapter is on: setting bluetooth.enabled (default true).</summary>
        public static bool IsBluetoothEnabled => Host.Setting("bluetooth.enabled", "true") == "true";

        /// <summary>Raised when the adapter is switched on or off; the stand-in's adapter never changes.</summary>
        public static event global::System.EventHandler<StateChangedEventArgs> StateChanged;
    }
}
