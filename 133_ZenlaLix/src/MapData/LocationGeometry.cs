/*
 * Describes one location as a LocationInfo header plus a JSON-mapped list of RoomGeometry. The
 * header holds id and name, with permission and owner kept only at runtime. AddRoom keeps ordinary
 * rooms at the front and the entry whose RoomId equals the location id at the end. Validate checks
 * every room except that entry, and the copy constructor deep-copies the rooms so edits to the
 * copy leave the source alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace ZenlaLix.MapData
{
    public class LocationInfo
    {
        [JsonProperty("locationId")]
        public string LocationId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public override string ToString()
        {
            return string.Format("{{LocationId:{0}, Name:{1}, Permission:{2}}}", LocationId, Name, Permission);
        }

        [JsonIgnore]
        public LocationPermissionType Permission { get; set; } = LocationPermissionType.Unknown;

        [JsonIgnore]
        public string OwnerName { get; set; } = string.Empty;
    }

    public class LocationGeometry
    {
        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }

        /// <summary>
        /// Always 3 and never serialized, unlike Version, which comes from the stored data.
        /// </summary>
        [JsonIgnore]
        public int LatestVersion { get; } = 3;

        [JsonProperty("locationInfo")]
        public LocationInfo LocationInfo { get; set; }

        [JsonProperty("roomInfo")]
        public List<RoomGeometry> RoomInfo { get; set; }

        [JsonIgnore]
        public int[] NoRoomPositionForLandscape { get; set; }

        [JsonIgnore]
        public int[] NoRoomPositionForPotrait { get; set; }

        public LocationGeometry()
        {
            LocationInfo = new LocationInfo();
            RoomInfo = new List<RoomGeometry>();
        }

        public override int GetHashCode()
        {
            // Timestamp must be non-null or this throws. LocationInfo and List do not override
            // GetHashCode, so those two parts follow object identity rather than content.
            return Timestamp.GetHashCode() ^ LocationInfo.GetHashCode() ^ RoomInfo.GetHashCode();
        }

        public override string ToString()
        {
            var builder = new StringBuilder(string.Format("{{Version:{0}, Timestamp:{1}, LocationInfo:{2}, RoomInfo:[", Version, Timestamp, LocationInfo));
            if (RoomInfo.IsNullOrEmpty() == false)
            {
                RoomInfo.ForEach(room =>
                {
                    builder.Append(room).Append(", ");
                });
                builder.Remove(builder.Length - 2, 2);
            }
            return builder.Append("]}").ToString();
        }

        /// <summary>
        /// Skips the room whose RoomId equals the location id, so it may lack plane and wall
        /// geometry. Any other room failing RoomGeometry.Validate fails the whole location, and an
        /// empty list passes.
        /// </summary>
        public bool Validate()
        {
            foreach (var room in RoomInfo)
            {
                if (room.RoomId != LocationInfo.LocationId)
                {
                    if (room.Validate() == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public LocationGeometry(string locationId, string name, LocationPermissionType permission, string ownerName)
        {
            Timestamp = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
            LocationInfo = new LocationInfo
            {
                LocationId = locationId,
                Name = name,
                Permission = permission,
                OwnerName = ownerName
            };

            RoomInfo = new List<RoomGeometry>();
            Logger.Info(string.Format("[MAP MODEL] Location: {0}, {1}, {2}, {3}", LocationInfo.LocationId, LocationInfo.Name, LocationInfo.Permission, LocationInfo.OwnerName));
        }

        /// <summary>
        /// Copies the timestamp, a new header with the same four values, and the rooms, each
        /// through the RoomGeometry copy constructor; a null room list stays null.
        /// </summary>
        public LocationGeometry(LocationGeometry other)
        {
            Timestamp = other.Timestamp;
            LocationInfo = new LocationInfo
            {
                LocationId = other.LocationInfo.LocationId,
                Name = other.LocationInfo.Name,
                Permission = other.LocationInfo.Permission,
                OwnerName = other.LocationInfo.OwnerName
            };
            RoomInfo = other.RoomInfo?.ConvertAll(room =>
            {
                return new RoomGeometry(room);
            });
        }

        public void RemoveRoom(string roomId)
        {
            Logger.Info($"[MAP MODEL] Remove Room {roomId}");
            // Removes every room with that id, duplicates included; an unknown id changes nothing.
            RoomInfo?.RemoveAll(a => a.RoomId == roomId);
        }

        public void AddRoom(RoomGeometry room)
        {
            Logger.Info($"[MAP MODEL] Add Room {room}");
            // Drops any room with the same id first, so adding replaces rather than duplicates.
            // The location-level entry is appended and every other room goes to index 0: adding A
            // then B gives [B, A], and adding the location entry next gives [B, A, location].
            RoomInfo?.RemoveAll(a => a.RoomId == room.RoomId);
            if (LocationInfo.LocationId == room.RoomId)
            {
                RoomInfo?.Add(room);
            }
            else
            {
                RoomInfo?.Insert(0, room);
            }
        }
    }
}
