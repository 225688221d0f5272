namespace ZenlaLix.Enum
{
	/// <summary>
	/// Init is -1, so the directions start at zero.
	/// </summary>
	public enum TooltipDirectionType
	{
		Init = -1,
		Left,
		Center,
		Right,
		// Names the IoT apps (071, 087) use.
		Max,
		None = Init
	}
}
