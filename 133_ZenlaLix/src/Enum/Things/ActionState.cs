/*
 * A device's current action state, serialized by name, with Unknown last at 6.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum.Things
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum ActionState
	{
		Active,
		InActive,
		Ready,
		Pause,
		Run,
		PlayPause,
		Unknown
	}
}
