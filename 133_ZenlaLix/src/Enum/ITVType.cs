/*
 * Kinds of display the app runs on, with upper-case aliases for the same values, such as
 * ODYSSEY_ARK equal to GameScreenMonitor.
 */
namespace ZenlaLix.Enum
{
	public enum ITVType
	{
		None,
		TV,
		MicroLED,
		Wall,
		Projector,
		SmartMonitor,
		GameScreenMonitor,
		Screen,
		// Names the IoT apps (071, 087) use.
		MICRO_LED = MicroLED,
		NONE = None,
		ODYSSEY_ARK = GameScreenMonitor,
		PROJECTOR = Projector,
		SCREEN = Screen,
		SMART_MONITOR = SmartMonitor,
		WALL = Wall
	}
}
