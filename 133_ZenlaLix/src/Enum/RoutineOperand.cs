namespace ZenlaLix.Enum
{
	/// <summary>
	/// Operand types used in routine conditions.
	/// </summary>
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
		Unknown
	}
}
