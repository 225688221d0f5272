/*
 * Copies a marshalled DeviceInfoStruct field by field into a new DeviceInfo, which is handed back
 * through the out parameter after every field is set.
 */
using System.Runtime.CompilerServices;

namespace Tizen.TV.Connectivity.TIM
{
    class TIMStructConverter
    {
        internal void ConvertStructToDeviceInfo(out DeviceInfo deviceInfo, DeviceInfoStruct deviceInfoStruct)
        {
            var temp = new DeviceInfo();

            temp.Address = deviceInfoStruct.Address;
            temp.Name = deviceInfoStruct.Name;
            temp.UniqueID = deviceInfoStruct.UniqueID;
            temp.ExtraData = deviceInfoStruct.ExtraData;
            temp.RSSI = deviceInfoStruct.RSSI;

            deviceInfo = temp;
        }
    }
}
