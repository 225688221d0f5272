/*
 * Kinds of trigger a routine's precondition can test.
 */
namespace ZenlaLix.Enum
{
	public enum PreconditionType
	{
		Time,
		DeviceState,
		MemberLocationArrive,
		MemberLocationLeave,
		LocationMode,
		Weather,
		Temperature,
		Humidity,
		FineDust,
		UltraFineDust,
		Security,
		Lazy,
		Unknown
	}
}
