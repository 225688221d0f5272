/*
 * Kinds of action a routine's postcondition can perform.
 */
namespace ZenlaLix.Enum
{
	public enum PostconditionType
	{
		DeviceState,
		NotificationPush,
		NotificationAudio,
		NotificationMembers,
		NotificationSMS,
		LocationMode,
		Scene,
		Security,
		Lazy,
		Unknown
	}
}
