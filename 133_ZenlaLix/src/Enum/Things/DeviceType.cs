/*
 * A device's type, serialized by name; camera spellings such as CCTV and IpCamera equal Camera,
 * and Light equals Default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum DeviceType
	{
		Default,
		Hub,
		Camera,
		Refrigerator,
		Unknown,
		// Names the IoT apps (071, 087) use.
		CAMERA = Camera,
		CCTV = Camera,
		IOT_TYPE_REFRIGERATOR = Refrigerator,
		IpCamera = Camera,
		Light = Default
	}
}
