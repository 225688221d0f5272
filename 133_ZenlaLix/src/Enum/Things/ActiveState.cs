/*
 * Device activity state, serialized by name; InactiveUnreachable follows Inactive (1) so it equals
 * Unknown (2), and Ready follows Online (0) so it equals InActive (1).
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum ActiveState
	{
		Active,
		InActive,
		Unknown,
		// Names the IoT apps (071, 087) use.
		Inactive = InActive,
		InactiveUnreachable,
		Offline,
		On = Active,
		Online = Active,
		Ready
	};
}
