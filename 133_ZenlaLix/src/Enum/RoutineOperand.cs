/*
 * Operand types in a routine condition; Unknown is 12, and the upper-case kinds follow from 13.
 */
namespace ZenlaLix.Enum
{
	public enum RoutineOperand
	{
		Array,
		Boolean,
		Date,
		DateTime,
		Decimal,
		Device,
		Integer,
		Location,
		Map,
		String,
		IndexedString,
		Time,
		Unknown,
		NUMBER,
		DAY_OF_WEEK,
		DURATION_FOR_DEVICE,
		DYNAMIC_METRIC_VALUE,
		ITEM_IN_ARRAY,
		LATEST_HISTORY_TIMESTAMP,
		LOGICALLY_OPERATOR
	}
}
