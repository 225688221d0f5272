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
		// Names the IoT apps (071, 087) use: the view model groups a location's favourites into
		// its device favourites (Favorite) and scene favourites (FavoriteMenu).
		DEVICE = Device,
		SCENE = Scene,
		Favorite = Device,
		FavoriteMenu = Scene
	}
}
