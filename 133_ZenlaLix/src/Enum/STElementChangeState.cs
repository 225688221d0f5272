/*
 * How an element changed, serialized by name; Added, Removed, Updated and Moved each collect many
 * alias spellings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum STElementChangeState
	{
		Added,
		Removed,
		Updated,
		Moved,
		None,
		// Names the IoT apps (071, 087) use.
		Adding,
		ConfigInfo,
		Deleting,
		LocationUpdated,
		PresetLocation,
		RoomUpdated,
		Updating,
		/// <summary>
		/// Every alias here takes an earlier member's value, so JSON reading STELEMENT_ADDED or
		/// Register yields Added.
		/// </summary>
		ADDED = Added,
		Add = Added,
		CREATED = Added,
		Created = Added,
		REGISTER = Added,
		REGISTERED = Added,
		Register = Added,
		STELEMENT_ADDED = Added,
		CHANGED = Updated,
		Change = Updated,
		Changed = Updated,
		Modify = Updated,
		STELEMENT_UPDATED = Updated,
		UPDATED = Updated,
		Deleted = Removed,
		REMOVED = Removed,
		Remove = Removed,
		STELEMENT_REMOVED = Removed,
		Unregister = Removed,
		Move = Moved
	}
}
