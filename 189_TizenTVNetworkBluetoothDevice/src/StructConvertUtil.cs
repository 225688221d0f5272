/*
 * Copies marshalled native structs into the public model classes and back, field by field. Strings
 * pass through unchanged, and the integer speaker type is cast to SpeakerType or back to int.
 */
namespace Tizen.TV.Network.BluetoothDevice
{
    internal class StructConvertUtil
    {
        /// <summary>
        /// Reads the nested speakerInfo and VsId. The enum cast does no range check, so a native
        /// value of 7 becomes an undefined SpeakerType.
        /// </summary>
        internal BluetoothSpeaker ConvertStructToBluetoothSpeaker(BluetoothSpeakerStruct speakerStruct)
        {
            BluetoothSpeaker bluetoothSpeaker = new BluetoothSpeaker();

            bluetoothSpeaker.Info = new SpeakerInfo()
            {
                Address = speakerStruct.speakerInfo.Address,
                Name = speakerStruct.speakerInfo.Name,
                SpeakerType = (SpeakerType)(speakerStruct.speakerInfo.SpeakerType),
                IconType = speakerStruct.speakerInfo.IconType,
            };

            bluetoothSpeaker.VsId = speakerStruct.VsId;

            return bluetoothSpeaker;
        }

        internal SpeakerInfo ConvertStructToSpeakerInfo(SpeakerInfoStruct speakerStruct)
        {
            SpeakerInfo speakerInfo = new SpeakerInfo();

            // Replaces the instance created just above, so only this object is returned.
            speakerInfo = new SpeakerInfo()
            {
                Address = speakerStruct.Address,
                Name = speakerStruct.Name,
                SpeakerType = (SpeakerType)(speakerStruct.SpeakerType),
                IconType = speakerStruct.IconType,
            };

            return speakerInfo;
        }

        /// <summary>
        /// Info must be non-null. QuavilorSoundBarWithSoundMode becomes 2 here, which mirrors the
        /// cast in the other direction.
        /// </summary>
        internal SpeakerInfoStruct ConvertSpeakerInfoToStruct(SpeakerInfo Info)
        {
            SpeakerInfoStruct speakerInfoStruct = new SpeakerInfoStruct();

            speakerInfoStruct.SpeakerType = (int)Info.SpeakerType;
            speakerInfoStruct.IconType = Info.IconType;
            speakerInfoStruct.Address = Info.Address;
            speakerInfoStruct.Name = Info.Name;

            return speakerInfoStruct;
        }

        internal LastBluetoothSpeaker ConvertStructToLastBluetoothSpeaker(LastBluetoothSpeakerStruct speakerStruct)
        {
            LastBluetoothSpeaker lastBluetoothSpeaker = new LastBluetoothSpeaker();

            lastBluetoothSpeaker.Info = new SpeakerInfo()
            {
                Address = speakerStruct.speakerInfo.Address,
                Name = speakerStruct.speakerInfo.Name,
                SpeakerType = (SpeakerType)(speakerStruct.speakerInfo.SpeakerType),
                IconType = speakerStruct.speakerInfo.IconType,
            };

            // Connected comes straight from the marshalled bool.
            lastBluetoothSpeaker.Connected = speakerStruct.Connected;

            return lastBluetoothSpeaker;
        }
    }
}
