/*
 * Kinds of life information, serialized to JSON by name, with Unknown at 3 between the two groups.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum LifeType
	{
		Energy,
		HomeCare,
		AirCare,
		Unknown,
		LIFE,
		DASHBOARD,
		Weather,
		Location,
		Environment
	}
}
