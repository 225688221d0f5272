/*
 * Bluetooth profile kinds, serialized to JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum BTProfileType
	{
		Default,
		AudioA2DPSink,
		AudioA2DPSrc,
		Hid,
		Unknown
	}
}
