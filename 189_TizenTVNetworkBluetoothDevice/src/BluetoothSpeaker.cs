using System.Collections.Generic;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class contains information about an unique Bluetooth buds that is from the 
    /// response of <see cref="BluetoothManager"/>.
    /// Bluetooth buds example : bluetooth headset, bluetooth speaker and Quavilor soundbar.
    /// </summary>
    /// <example>
    /// Below example shows how to get connected Bluetooth speakers from <see cref="BluetoothManager"/> .
    /// <code>
    /// List<![CDATA[<BluetoothSpeaker>]]> ConnectedSpeakerList = new List<![CDATA[<BluetoothSpeaker>]]>();
    /// ConnectedSpeakerList = BluetoothManager.GetConnectedSpeakerList();
    /// foreach(BluetoothSpeaker speaker in ConnectedSpeakerList)
    /// {
    ///     Log.Debug("Network.BluetoothDevice", speaker.Info.Name);
    ///     Log.Debug("Network.BluetoothDevice", speaker.Info.Address);
    ///     Log.Debug("Network.BluetoothDevice", $"{speaker.Info.SpeakerType}");
    ///     Log.Debug("Network.BluetoothDevice", speaker.Info.IconType);
    /// }
    /// </code>
    /// </example>
    public class SpeakerInfo
    {
        /// <summary>
        /// This is the Bluetooth buds address.
        /// </summary>
        public string Address { get; internal set; }
        /// <summary>
        /// This is the Bluetooth buds name.
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// This is the Bluetooth buds icon type.
        /// </summary>
        public string IconType { get; internal set; }
        /// <summary>
        /// This is the Bluetooth buds type.
        /// </summary>
        public SpeakerType SpeakerType { get; internal set; }
    }

    /// <summary>
    /// A connected Bluetooth buds entry as returned by the native library, pairing the shared
    /// SpeakerInfo with a vendor specific ID. VsId has a public setter while Info is only set
    /// inside this assembly, so callers can tag a speaker with their own ID but cannot change its
    /// reported details.
    /// </summary>
    public class BluetoothSpeaker
    {
        /// <summary>
        /// This is Vendor Specific ID.
        /// </summary>
        public string VsId { get; set; }
        /// <summary>
        /// This field contains information about an unique Bluetooth buds that is from the 
        /// response of <see cref="BluetoothManager"/>.
        /// </summary>
        public SpeakerInfo Info { get; internal set; }

    }
}
