/*
 * SQLite row for one room, keyed by RoomId, with its location, name and an int flag printed as
 * true only when it is 1. Equals, hashing and sorting go by RoomId alone.
 */
using ZenlaLix.Enum;
using SQLite;
using System;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT Room 정보
    /// </summary>
    internal class RoomCache : IComparable<RoomCache>, ICache
    {
        [PrimaryKey, MaxLength(40), Column("roomId")]
        public string RoomId { get; set; }

        [MaxLength(40), Column("locationId")]
        public string LocationId { get; set; }

        [Column("roomName")]
        public string RoomName { get; set; }

        [Column("isNoRoomAssigned")]
        public int IsNoRoomAssigned { get; set; }

        /// <summary>
        /// Chains to the id constructor with an empty string, so a newly built row has a non-null
        /// RoomId.
        /// </summary>
        public RoomCache() : this(string.Empty)
        {
        }

        public RoomCache(string roomId)
        {
            RoomId = roomId;
        }

        /// <summary>
        /// IsNoRoomAssigned is not compared, so a change to that flag alone still reports the rows
        /// as equal.
        /// </summary>
        public bool PropertyEquals(RoomCache other)
        {
            return LocationId.Equals(other.LocationId) && RoomName.Equals(other.RoomName);
        }

        public int CompareTo(RoomCache other)
        {
            return RoomId.CompareTo(other?.RoomId);
        }

        public override int GetHashCode()
        {
            return RoomId.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            return RoomId.Equals((obj as RoomCache)?.RoomId);
        }

        public override string ToString()
        {
            return $"{{RoomId:{RoomId}, RoomName:{RoomName}, LocationId:{LocationId}, IsNoRoomAssigned:{IsNoRoomAssigned == 1}}}";
        }
    }
}
