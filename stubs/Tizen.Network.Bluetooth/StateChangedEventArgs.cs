// Stand-in for the platform's Bluetooth adapter (Tizen.Network.Bluetooth): the adapter's state and
// its change event's data.
using System;

namespace Tizen.Network.Bluetooth
{
    public enum BluetoothState
    {
        Disabled,
        Enabled,
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(BluetoothState state)
        {
            BTState = state;
        }

        public BluetoothState BTState { get; }
    }
}
