using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	/// <summary>
	/// Serialized by name.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum DeviceType
	{
		Default,
		Hub,
		Camera,
		Refrigerator,
		Unknown
	}
}
