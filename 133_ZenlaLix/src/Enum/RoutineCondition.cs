/*
 * Operators a routine condition can use: logical joins, comparisons and change tests, then
 * upper-case kinds after Unknown at 19.
 */
namespace ZenlaLix.Enum
{
	public enum RoutineCondition
	{
		And,
		Or,
		Not,
		Equals,
		GreaterThan,
		GreaterThanOrEquals,
		LessThan,
		LessThanOrEquals,
		OneAppLeadTime,
		Between,
		Changes,
		Remains,
		Was,
		WasEqual,
		DropsBelow,
		DropsToOrBelow,
		RisesAbove,
		RisesToOrAbove,
		RemainsEqual,
		Unknown,
		TIME_EQUALS,
		LAST_TIMESTAMP_RANGE,
		SCHEDULE,
		TIME,
		AUTOMATC_ALERT,
		HISTORY,
		IS_RELATED_ALARM_ENABLED,
		SIMPLE,
		UNPACK_PART_ID,
		DYNAMIC_TIME,
		LITE_TIME
	}
}
