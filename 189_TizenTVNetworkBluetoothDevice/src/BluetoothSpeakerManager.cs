using System;
using System.Collections.Generic;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class contains connected speaker information changed event data.
    /// Provides data for <see cref="BluetoothManager.BtSpkInfoChanged"/> event.
    /// </summary>
    public class BtSpkInfoChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The event data keeps the speaker object as given, so handlers see the same instance the
        /// converter built and no copy is made here.
        /// </summary>
        internal BtSpkInfoChangedEventArgs(BluetoothSpeaker speaker)
        {
            Speaker = speaker;
        }
        /// <summary>
        /// The changed speaker
        /// </summary>
        public BluetoothSpeaker Speaker { get; }
    }

    /// <summary>
    /// This class contains last speaker information changed event data.
    /// Provides data for <see cref="BluetoothManager.LastBtSpkInfoChanged"/> event.
    /// </summary>
    public class LastBtSpkInfoChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The list is stored by reference and exposed as a mutable List, so a handler that edits
        /// it changes what later handlers of the same event see.
        /// </summary>
        internal LastBtSpkInfoChangedEventArgs(List<LastBluetoothSpeaker> list)
        {
            List = list;
        }
        /// <summary>
        /// The changed last speaker list
        /// </summary>
        public List<LastBluetoothSpeaker> List { get; }
    }

    /// <summary>
    /// This class contains last speaker connecting status changed event data.
    /// Provides data for <see cref="BluetoothManager.LastBtSpkConnectingStatusChanged"/> event.
    /// </summary>
    public class LastBtSpkConnectingStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Status carries the native ConnectingStatus value unchanged, as it arrives through the
        /// connecting status callback.
        /// </summary>
        internal LastBtSpkConnectingStatusChangedEventArgs(ConnectingStatus status)
        {
            Status = status;
        }
        /// <summary>
        /// The current connecting status for last speaker
        /// </summary>
        public ConnectingStatus Status { get; }
    }

    /// <summary>
    /// This class contains volume information including volume value 
    /// and the speaker information specified by the address.
    /// </summary>
    public class VolumeChangedEvnetArgs : EventArgs
    {
        /// <summary>
        /// The address identifies which speaker changed, since one volume callback reports for
        /// every connected speaker.
        /// </summary>
        internal VolumeChangedEvnetArgs(string address, int volume)
        {
            Address = address;
            Volume = volume;
        }

        /// <summary>
        /// The address of the speaker which has changed its volume
        /// </summary>
        public string Address { get; }
        /// <summary>
        /// The changed volume value
        /// </summary>
        public int Volume { get; }
    }
}
