/*
 * Flags for IR control; Unknown is DualPower plus NoPower, 1 | 8 = 9, so HasFlag(DualPower) is
 * true for Unknown.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	[Flags, JsonConverter(typeof(StringEnumConverter))]
	public enum IRControlState
	{
		Default = 0,
		DualPower = 1 << 0,
		DualFanSpeed = 1 << 1,
		NoWind = 1 << 2,
		NoPower = 1 << 3,
		Unknown = 1 << 0 | 1 << 3
	}
}
