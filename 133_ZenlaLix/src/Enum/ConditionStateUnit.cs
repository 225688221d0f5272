/*
 * Value types a routine condition's state can have, with Unknown last at 5.
 */
namespace ZenlaLix.Enum
{
	public enum ConditionStateUnit
	{
		Boolean,
		Decimal,
		Integer,
		String,
		IndexedString,
		Unknown
	}
}
