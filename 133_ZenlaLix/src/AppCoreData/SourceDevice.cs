/*
 * Describes a source device as an ICommonDevice, so it can be handled beside other device kinds
 * through the shared id, name, state text, type, service and action state. A new instance reports
 * SourceService, with Unknown action state and type until they are set. Equality and hashing use
 * DeviceId only.
 */
using System;
using Tizen.TV.GarvaVel;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;

namespace ZenlaLix.AppCoreData
{
	public class SourceDevice : ICommonDevice
	{
		public string DeviceId { get; set; }
		public string Name { get; set; }
		public D2DDeviceType D2DDeviceType { get; set; }
		public SoundOutput SoundOutput { get; set; }
		public DeviceIcon IconInfo { get; set; }

		public string StateText { get; set; } = string.Empty;

		public DeviceService DeviceService { get; set; } = DeviceService.SourceService;

		public ActionState ActionState { get; set; } = ActionState.Unknown;

		public DeviceType DeviceType { get; set; } = DeviceType.Unknown;

		public SourceDevice() : this(string.Empty) { }

		public SourceDevice(string deviceId)
		{
			DeviceId = deviceId;
		}

		/// <summary>
		/// IconInfo is cloned when set, and left null otherwise.
		/// </summary>
		public object Clone()
		{
			return new SourceDevice()
			{
				DeviceId = DeviceId,
				Name = Name,
				StateText = StateText,
				DeviceService = DeviceService,
				D2DDeviceType = D2DDeviceType,
				SoundOutput = SoundOutput,
				ActionState = ActionState,
				DeviceType = DeviceType,
				IconInfo = IconInfo?.Clone() as DeviceIcon
			};
		}

		public override int GetHashCode()
		{
			return DeviceId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return DeviceId.Equals((obj as SourceDevice)?.DeviceId);
		}

		public override string ToString()
		{
			// The text lists identity, D2D type, sound output and icon, leaving out state text,
			// service, action state and device type.
			return $"{{DeviceId:{DeviceId}, Name:{Name}, D2DDeviceType:{D2DDeviceType}, SoundOutput:{SoundOutput}, IconInfo:{IconInfo}}}";
		}
	}
}
