/*
 * Describes one room on the map, serialized with id, location, name, border and visibility flags,
 * a floor Plane and a Wall. The copy constructor builds new Plane and Wall objects from the
 * source. Geometry is added through AddPlaneVertex and AddWallLine, and Validate needs both parts
 * present and valid.
 */
using Newtonsoft.Json;

namespace ZenlaLix.MapData
{
    public class RoomGeometry
    {
        [JsonProperty("roomId")]
        public string RoomId { get; set; }

        [JsonProperty("locationId")]
        public string LocationId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("border")]
        public bool Border { get; set; } = true;

        [JsonProperty("visible")]
        public bool Visible { get; set; } = true;

        [JsonProperty("plane")]
        public Plane RoomPlane { get; set; } = new Plane();

        [JsonProperty("wall")]
        public Wall Wall { get; set; } = new Wall();

        public RoomGeometry()
        {
        }

        /// <summary>
        /// other must be non-null. A null Wall in it produces a Wall whose Vertex is null, which
        /// then fails Validate.
        /// </summary>
        public RoomGeometry(RoomGeometry other)
        {
            RoomId = other.RoomId;
            LocationId = other.LocationId;
            Name = other.Name;
            Border = other.Border;
            Visible = other.Visible;
            RoomPlane = new Plane(other.RoomPlane);
            Wall = new Wall(other.Wall);
        }

        public override string ToString()
        {
            return string.Format("{{RoomId:{0}, LocationId:{1}, Name:{2}, Border:{3}, Visible:{4}, RoomPlane:{5}, Wall:{6}}}",
                RoomId, LocationId, Name, Border, Visible, RoomPlane, Wall);
        }

        /// <summary>
        /// Recreates the plane if it is null, for example after JSON supplied null, before
        /// appending.
        /// </summary>
        public void AddPlaneVertex(int[] vertex)
        {
            (RoomPlane ?? (RoomPlane = new Plane())).Add(vertex);
        }

        public void AddWallLine(int[] start, int[] end)
        {
            (Wall ?? (Wall = new Wall())).Add(start, end);
        }

        /// <summary>
        /// Clears vertices and wall segments but keeps the Plane and Wall objects themselves.
        /// </summary>
        public void Reset()
        {
            RoomPlane?.Reset();
            Wall?.Reset();
        }

        public bool Validate()
        {
            return RoomPlane != null && RoomPlane.Validate() && Wall != null && Wall.Validate();
        }
    }
}
