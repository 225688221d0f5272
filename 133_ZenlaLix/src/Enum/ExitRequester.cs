namespace ZenlaLix.Enum
{
	/// <summary>
	/// Who asked the app to exit.
	/// </summary>
	public enum ExitRequester
	{
		User,
		MapCommunication,
		Unknown
	}
}
