/*
 * Wi-Fi device subtypes numbered from FloorAC at 12 up to RobotCleaner at 16, with Unknown at -1.
 */
namespace ZenlaLix.Enum
{
	public enum WiFiSubDeviceType
	{
		None,
		FloorAC = 12,
		RoomAc,
		SystemAC,
		AirPurifier,
		RobotCleaner,
		Unknown = -1
	}
}
