namespace ZenlaLix.Enum
{
	/// <summary>
	/// Invalid is -1, so Favorites starts at zero.
	/// </summary>
	public enum SettingsTabTitle
	{
		Invalid = -1,
		Favorites,
		Notification,
		Sensors,
		CalmTech,
		STHub,
		Guide,
		Unknown
	}
}
