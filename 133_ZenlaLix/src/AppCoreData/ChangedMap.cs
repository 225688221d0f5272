/*
 * Describes a change to the map of one location: the change state, the location id, device
 * geometries, room properties, a map path, and positions for devices with no room in landscape and
 * in portrait. ToString lists the devices and rooms inline for logging.
 */
using System.Collections.Generic;
using System.Text;
using ZenlaLix.Enum;
using ZenlaLix.MapData;
using static ZenlaLix.Common.Extensions;

namespace ZenlaLix.AppCoreData
{
    public class ChangedMap
    {
        public MapChangeState ChangeState { get; set; }
        public string LocationId { get; set; } = string.Empty;
        public List<DeviceGeometry> Devices { get; set; }
        public List<RoomAdditionalProperties> Rooms { get; set; }
        public string MapPath { get; set; } = string.Empty;

        public int[] NoRoomPositionForLandscape { get; set; }
        public int[] NoRoomPositionForPortrait { get; set; }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder($"{{ChangeState:{ChangeState}, LocationId:{LocationId}, Devices:[");

            // Each item is followed by ", ", so the last two characters are trimmed afterwards.
            // The guard keeps Remove away from an empty list, where it would cut into "Devices:[".
            // Two items A and B give "A, B".
            if (!Devices.IsNullOrEmpty())
            {
                Devices.ForEach((DeviceGeometry device) => { builder.Append(device).Append(", "); });
                builder.Remove(builder.Length - 2, 2);
            }

            builder.Append("], Rooms:[");

            if (!Rooms.IsNullOrEmpty())
            {
                Rooms.ForEach((RoomAdditionalProperties room) => { builder.Append(room).Append(", "); });
                builder.Remove(builder.Length - 2, 2);
            }

            return builder.Append("], MapPath:" + MapPath + "}").ToString();
        }
    }
}
