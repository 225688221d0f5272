/*
 * Failure reasons; the three aliases map onto AlreadyRequested and AlreadyExist, so they compare
 * equal to those.
 */
namespace ZenlaLix.Enum
{
	public enum ErrorCode
	{
		NoReason,
		AlreadyExist,
		AlreadyRequested,
		InvalidParameter,
		Unknown,
		RequestFailed,
		NotExist,
		NotSupported,
		// Names the IoT apps (071, 087) use.
		DuplicatedRequest = AlreadyRequested,
		ERROR_FA_DUPLVALUE = AlreadyExist,
		ERROR_FA_REQUEST_ALREADY = AlreadyRequested
	}
}
