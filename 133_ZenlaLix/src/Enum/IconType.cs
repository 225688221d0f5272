using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	/// <summary>
	/// Serialized by name.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum IconType
	{
		Lottie,
		Image,
		// Names the IoT apps (071, 087) use.
		IspLottie = Lottie,
		PNG = Image
	}
}
