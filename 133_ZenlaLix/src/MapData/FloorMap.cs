/*
 * Groups a floor's location geometries and device lists, each keyed by string, and renders both as
 * text for logging.
 */
using System.Collections.Generic;
using System.Text;
using ZenlaLix.Common;

namespace ZenlaLix.MapData
{
    public class FloorMap
    {
        public Dictionary<string, LocationGeometry> Locations { get; set; }

        public Dictionary<string, List<DeviceGeometry>> Devices { get; set; }

        public override string ToString()
        {
            // Writes each entry as "{key:value}, " and cuts the trailing separator after the loop,
            // so a null or empty dictionary yields just its braces.
            var builder = new StringBuilder("{Locations:{");
            if (Locations.IsNullOrEmpty() == false)
            {
                Locations.ForEach(kv =>
                {
                    builder.Append(string.Format("{{{0}:{1}", kv.Key, kv.Value)).Append("}, ");
                });
                builder.Remove(builder.Length - 2, 2);
            }
            builder.Append("}, Devices:{");
            if (Devices.IsNullOrEmpty() == false)
            {
                Devices.ForEach(kv =>
                {
                    builder.Append(string.Format("{{{0}:{1}", kv.Key, kv.Value)).Append("}, ");
                });
                builder.Remove(builder.Length - 2, 2);
            }

            return builder.Append("}}").ToString();
        }
    }
}
