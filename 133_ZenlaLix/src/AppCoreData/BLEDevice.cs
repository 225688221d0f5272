/*
 * Describes a device found by a Bluetooth LE scan. Its identity rests on DeviceId alone:
 * CompareTo, Equals and GetHashCode all use it, so sorts, sets and dictionaries treat two
 * instances with the same id as one device, even when their names or icons differ.
 */
using System;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class BLEDevice : IScanableDevice, IComparable<BLEDevice>
    {
        public string DeviceId { get; set; }
        public string Name { get; set; }
        public string MacAddress { get; set; }
        public D2DDeviceType D2DDeviceType { get; set; }
        public DeviceIcon IconInfo { get; set; }
        public int CompareTo(BLEDevice other)
        {
            return this.DeviceId.CompareTo(other.DeviceId);
        }
        public override int GetHashCode()
        {
            return this.DeviceId.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // An obj that is not a BLEDevice, or is null, gives a null id here and compares false.
            // DeviceId on this instance must not be null.
            return this.DeviceId.Equals((obj as BLEDevice)?.DeviceId);
        }

        public override string ToString()
        {
            return $"{{DeviceId:{DeviceId}, Name:{Name}, MacAddress:{MacAddress}, D2DDeviceType:{D2DDeviceType}, IconInfo:{IconInfo}}}";
        }
    }
}
