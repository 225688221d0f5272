/*
 * Holds one room of a location, identified by RoomId alone: Equals and GetHashCode read only that
 * id, so two rooms with the same id but different names count as one in sets and dictionaries.
 * Clone copies every field, so a copy stays equal to its source.
 */
using System;

namespace ZenlaLix.AppCoreData
{
	public class Room : ICloneable
	{
		public string RoomId { get; set; }
		public string Name { get; set; }
		public string LocationId { get; set; }
		public string LocationName { get; set; }
		public bool IsNoRoomAssigned { get; set; }
		public bool IsNearByTV { get; set; }

		public Room() : this(string.Empty) { }

		public Room(string id) : this(id, string.Empty) { }

		public Room(string id, string name)
		{
			// A null id becomes empty so Equals and GetHashCode always have a string to call on;
			// Name is stored as given and may be null.
			RoomId = id ?? string.Empty;
			Name = name;
		}

		public object Clone()
		{
			return new Room()
			{
				RoomId = RoomId,
				Name = Name,
				LocationId = LocationId,
				LocationName = LocationName,
				IsNoRoomAssigned = IsNoRoomAssigned,
				IsNearByTV = IsNearByTV
			};
		}

		public override int GetHashCode()
		{
			return RoomId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return RoomId.Equals((obj as Room)?.RoomId);
		}

		public override string ToString()
		{
			return $"{{RoomId:{RoomId}, Name:{Name}, LocationId:{LocationId}, LocationName:{LocationName}, IsNoRoomAssigned:{IsNoRoomAssigned}, IsNearByTV:{IsNearByTV}}}";
		}
	}
}
