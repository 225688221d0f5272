namespace ZenlaLix.Enum
{
	/// <summary>
	/// Invalid is zero, the default value.
	/// </summary>
	public enum KeyCommand
	{
		Invalid,
		Up,
		Down,
		Left,
		Right,
		Click,
		BackPress
	}
}
