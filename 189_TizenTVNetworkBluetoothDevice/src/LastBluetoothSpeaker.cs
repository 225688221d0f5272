using System;
using System.Collections.Generic;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class contains information about a lastly connected Bluetooth buds.
    /// It is obtained from <see cref="BluetoothSpeakerManager"/>.
    /// `Lastly connected Bluetooth buds` means the latest Bluetooth audio device.
    /// Bluetooth buds example : bluetooth headset, bluetooth speaker and Quavilor sound bar.
    /// </summary>
    /// <example>
    /// The following example shows how to get information of lastly connected Bluetooth buds from <see cref="BluetoothSpeakerManager"/>.
    /// <code><![CDATA[
    /// List<LastBluetoothSpeaker> Speakers = new List<LastBluetoothSpeaker>();
    /// Speakers = await BluetoothSpeakerManager.GetLastSpeakerListAsync();
    /// foreach(LastBluetoothSpeaker speaker in Speakers)
    /// {
    ///     Log.Debug("Network.BluetoothDevice", speaker.Info.Name);
    ///     Log.Debug("Network.BluetoothDevice", speaker.Info.Address);
    ///     Log.Debug("Network.BluetoothDevice", $"{speaker.Info.SpeakerType}");
    ///     Log.Debug("Network.BluetoothDevice", speaker.Info.IconType);
    ///     Log.Debug("Network.BluetoothDevice", $"{speaker.Connected}");
    /// }
    /// ]]></code>
    /// </example>
    public class LastBluetoothSpeaker
    {
        /// <summary>
        /// This field allows to know whether the device is connected to Bluetooth buds or not.
        /// If the device is connected to Bluetooth buds, the value is `true`.
        /// If the device is not connected to Bluetooth buds, the value is `false`.
        /// </summary>
        public bool Connected { get; set; }

        /// <summary>
        /// This field contains information about an unique Bluetooth buds that is from the 
        /// response of <see cref="BluetoothSpeakerManager"/>.
        /// </summary>
        public SpeakerInfo Info { get; internal set; }

    }
}
