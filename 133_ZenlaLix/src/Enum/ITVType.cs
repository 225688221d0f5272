namespace ZenlaLix.Enum
{
	/// <summary>
	/// None is zero, the default value.
	/// </summary>
	public enum ITVType
	{
		None,
		TV,
		MicroLED,
		Wall,
		Projector,
		SmartMonitor,
		GameScreenMonitor,
		Screen
	}
}
