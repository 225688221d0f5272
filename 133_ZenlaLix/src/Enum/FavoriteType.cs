using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	/// <summary>
	/// Serialized by name.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum FavoriteType
	{
		Device,
		Scene,
		Unknown,
		Favorite,
		FavoriteMenu,
		// Names the IoT apps (071, 087) use.
		DEVICE = Device,
		SCENE = Scene
	}
}
