namespace ZenlaLix.Enum
{
	/// <summary>
	/// NoReason is zero, the default value.
	/// </summary>
	public enum ErrorCode
	{
		NoReason,
		AlreadyExist,
		AlreadyRequested,
		InvalidParameter,
		Unknown,
		RequestFailed,
		NotExist,
		NotSupported
	}
}
