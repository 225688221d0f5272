using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	/// <summary>
	/// Serialized by member name.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum STElementChangeState
	{
		Added,
		Removed,
		Updated,
		Moved,
		None
	}
}
