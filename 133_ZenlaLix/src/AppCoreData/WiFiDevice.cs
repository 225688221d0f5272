/*
 * Describes a Wi-Fi device found by a scan, as an IScanableDevice. DeviceId drives sorting,
 * equality and hashing, and Clone copies every field, cloning IconInfo only when it is set.
 */
using System;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
	public class WiFiDevice : IScanableDevice, IComparable<WiFiDevice>, ICloneable
	{
		/// <summary>
		/// No constructor gives DeviceId a value, so it must be set before the device is sorted,
		/// compared or hashed; with it null those calls throw NullReferenceException.
		/// </summary>
		public string DeviceId { get; set; }
		public string Name { get; set; }
		public string MacAddress { get; set; }
		public string SubDeviceType { get; set; }
		public string SsId { get; set; }
		public string SetupId { get; set; }
		public string ManufacturerId { get; set; }
		public string Serial { get; set; }
		public string Category { get; set; }
		public D2DDeviceType D2DDeviceType { get; set; }
		public DeviceIcon IconInfo { get; set; }

		public object Clone()
		{
			return new WiFiDevice()
			{
				DeviceId = DeviceId,
				Name = Name,
				MacAddress = MacAddress,
				SubDeviceType = SubDeviceType,
				SsId = SsId,
				SetupId = SetupId,
				ManufacturerId = ManufacturerId,
				Serial = Serial,
				Category = Category,
				D2DDeviceType = D2DDeviceType,
				IconInfo = IconInfo?.Clone() as DeviceIcon
			};
		}

		public int CompareTo(WiFiDevice other)
		{
			// string.CompareTo compares by the current culture, not ordinally.
			return DeviceId.CompareTo(other.DeviceId);
		}

		public override int GetHashCode()
		{
			return DeviceId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return DeviceId.Equals((obj as WiFiDevice)?.DeviceId);
		}

		public override string ToString()
		{
			return $"{{DeviceId:{DeviceId}, Name:{Name}, MacAddress:{MacAddress}, D2DDeviceType:{D2DDeviceType}, SubDeviceType:{SubDeviceType}, SsId:{SsId}, SetupId:{SetupId}, ManufacturerId:{ManufacturerId}, Serial:{Serial}, Category:{Category}, IconInfo:{IconInfo}}}";
		}
	}
}
