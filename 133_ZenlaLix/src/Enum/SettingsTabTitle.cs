/*
 * Settings tabs counted from Invalid at -1, so Favorites is 0 and Guide is 5; FIRST through LAST
 * alias those six positions in order.
 */
namespace ZenlaLix.Enum
{
	public enum SettingsTabTitle
	{
		Invalid = -1,
		Favorites,
		Notification,
		Sensors,
		CalmTech,
		STHub,
		Guide,
		Unknown,
		// Names the IoT apps (071, 087) use.
		None = Invalid,
		FIRST = Favorites,
		Favorite = Favorites,
		SECOND = Notification,
		Push_notification = Notification,
		THIRD = Sensors,
		SensorFunctionality = Sensors,
		FOURTH = CalmTech,
		FIFTH = STHub,
		SmartThings = STHub,
		MatterAccessMatterHub = STHub,
		LAST = Guide,
		GENERAL = Guide,
		Settings = Guide
	}
}
