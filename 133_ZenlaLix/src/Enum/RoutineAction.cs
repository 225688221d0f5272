/*
 * Action kinds in a routine, with Unknown at 12 before the upper-case kinds.
 */
namespace ZenlaLix.Enum
{
	public enum RoutineAction
	{
		If,
		Every,
		Group,
		Command,
		Location,
		Scene,
		Sleep,
		Notification,
		Toggle,
		Fade,
		Circadian,
		Limit,
		Unknown,
		COMPOUND,
		OIC_ACTION,
		WEBHOOK,
		CLOUD_FUNCTION
	}
}
