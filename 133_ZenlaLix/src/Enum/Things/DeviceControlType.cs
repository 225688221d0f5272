/*
 * The control a device card offers, serialized by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum DeviceControlType
	{
		Empty,
		StandbyPowerSwitch,
		OffPowerSwitch,
		ToggleSwitch,
		PlayPause,
		PlayStop,
		PushButton,
		UnknownType,
		// Names the IoT apps (071, 087) use.
		AirPurifier,
		Light,
		None = Empty,
		/// <summary>
		/// A member without a value takes the previous one plus 1, so Switch after None (0) is 1,
		/// equal to StandbyPowerSwitch, and SwitchLevel is 2, equal to OffPowerSwitch.
		/// </summary>
		Switch,
		SwitchLevel,
		Unknown = UnknownType
	}
}
