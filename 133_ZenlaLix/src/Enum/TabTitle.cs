namespace ZenlaLix.Enum
{
	/// <summary>
	/// Invalid is -1, so the real tabs start at zero.
	/// </summary>
	public enum TabTitle
	{
		Invalid = -1,
		Favorites,
		Devices,
		Automations,
		// Names the IoT apps (071, 087) use.
		MAIN = Favorites,
		Map = Devices
	}
}
