/*
 * A member's access level in a location, with many other spellings folded into three levels or
 * Unknown.
 */
namespace ZenlaLix.Enum
{
	public enum LocationPermissionType
	{
		FullAccessMember,
		Owner,
		LimitedAccessMember,
		/// <summary>
		/// Unknown is int.MaxValue, so it sorts after every level, and None, TV_None and
		/// TokenDeleted carry that value too.
		/// </summary>
		Unknown = int.MaxValue,
		// Names the IoT apps (071, 087) use.
		owner = Owner,
		Admin = FullAccessMember,
		Collaborator = FullAccessMember,
		Control = LimitedAccessMember,
		ControlOnly = LimitedAccessMember,
		LIMITED = LimitedAccessMember,
		Monitor = LimitedAccessMember,
		None = Unknown,
		Operate = LimitedAccessMember,
		Public = LimitedAccessMember,
		READONLY = LimitedAccessMember,
		READ_ONLY = LimitedAccessMember,
		ReadMember = LimitedAccessMember,
		SharedHub = LimitedAccessMember,
		TV_None = Unknown,
		TokenDeleted = Unknown,
		VIEWER = LimitedAccessMember
	}
}
