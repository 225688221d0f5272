/*
 * Which service a device is reached through, serialized by name; SourceDevice defaults to
 * SourceService.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum DeviceService
	{
		SmartThingsService,
		BTService,
		BLEService,
		IRService,
		WifiService,
		SourceService,
		UnknownService
	}
}
