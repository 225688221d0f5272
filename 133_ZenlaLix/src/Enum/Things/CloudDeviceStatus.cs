/*
 * A device's cloud connection status in four values, serialized by name, with many aliases folded
 * in, such as Online and OK into Connected.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum CloudDeviceStatus
	{
		InActive,
		Disconnected,
		Connected,
		UnKnown,
		// Names the IoT apps (071, 087) use.
		Active = Connected,
		Failure = Disconnected,
		Invalid = UnKnown,
		Normal = Connected,
		OK = Connected,
		Off = InActive,
		OffLine = Disconnected,
		Offline = Disconnected,
		Online = Connected,
		Stopped = InActive
	}
}
