using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	/// <summary>
	/// Serialized by name; the member is spelled UnKnown.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum CloudDeviceStatus
	{
		InActive,
		Disconnected,
		Connected,
		UnKnown
	}
}
