/*
 * Represents one location offered during easy setup, with its rooms, bound to JSON keys such as
 * "owner_name".
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using ZenlaLix.Enum;
using ZenlaLix.Common;

namespace ZenlaLix.AppCoreData
{
    public class EasySetupLocation
    {
        [JsonProperty("id")]
        public string LocationId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// When the JSON omits these keys, deserialization leaves the empty owner name and the
        /// Unknown permission in place.
        /// </summary>
        [JsonProperty("owner_name")]
        public string OwnerName { get; set; } = string.Empty;

        [JsonProperty("permission")]
        public LocationPermissionType Permission { get; set; } = LocationPermissionType.Unknown;

        [JsonProperty("rooms")]
        public List<EasySetupRoom> Rooms { get; set; }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder($"{{LocationId:{this.LocationId}, Name:{this.Name}, OwnerName:{this.OwnerName}, Permission:{this.Permission}, Rooms:[");
            if (!this.Rooms.IsNullOrEmpty())
            {
                this.Rooms.ForEach(room => builder.Append(room).Append(", "));
                // Drops the trailing ", " after the last room; the step is skipped when there are
                // no rooms, so the output reads "Rooms:[]".
                builder.Remove(builder.Length - 2, 2);
            }
            return builder.Append("]}").ToString();
        }
    }
}
