namespace ZenlaLix.Enum
{
	/// <summary>
	/// Unknown is int.MaxValue so it sorts after every real permission.
	/// </summary>
	public enum LocationPermissionType
	{
		FullAccessMember,
		Owner,
		LimitedAccessMember,
		Unknown = int.MaxValue
	}
}
