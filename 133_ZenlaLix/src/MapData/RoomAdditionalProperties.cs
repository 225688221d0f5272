/*
 * Holds a room's label properties (name, centroid, label size and border) apart from its geometry,
 * with setters limited to the assembly. It can be built from raw values or from a RoomGeometry,
 * through either the constructor or the static helper, and Clone gives an independent copy.
 */
using System;
using System.Text;

namespace ZenlaLix.MapData
{
    public class RoomAdditionalProperties : ICloneable
    {
        public string Name { get; internal set; }

        /// <summary>
        /// Defaults to 4; this also stays when the properties are built from a room that has no
        /// plane.
        /// </summary>
        public int LabelSize { get; internal set; } = 4;

        public bool Border { get; internal set; } = true;

        public Tuple<int, int> Centroid { get; internal set; }

        public RoomAdditionalProperties()
        {
        }

        public RoomAdditionalProperties(string name, int centroidX, int cetroidY, int labelSize, bool border)
        {
            Name = name;
            Centroid = new Tuple<int, int>(centroidX, cetroidY);
            LabelSize = labelSize;
            Border = border;
        }

        /// <summary>
        /// Tolerates a null room and a null RoomPlane; the centroid then stays null and LabelSize
        /// keeps its default. Only the first two centroid values are read.
        /// </summary>
        public RoomAdditionalProperties(RoomGeometry other)
        {
            if (other != null)
            {
                Name = other.Name;
                Border = other.Border;

                if (other.RoomPlane != null)
                {
                    Centroid = new Tuple<int, int>(other.RoomPlane.Centroid[0], other.RoomPlane.Centroid[1]);
                    LabelSize = other.RoomPlane.LabelSize;
                }
            }
        }

        /// <summary>
        /// Unlike the constructor, reads RoomPlane without a null check, so a non-null room needs a
        /// plane. A null room returns an instance with defaults.
        /// </summary>
        public static RoomAdditionalProperties ToRoomAdditionalProperties(RoomGeometry other)
        {
            if (other != null)
            {
                return new RoomAdditionalProperties()
                {
                    Name = other?.Name,
                    Centroid = new Tuple<int, int>(other.RoomPlane.Centroid[0], other.RoomPlane.Centroid[1]),
                    LabelSize = other.RoomPlane.LabelSize,
                    Border = other.Border
                };
            }
            else
            {
                return new RoomAdditionalProperties();
            }
        }

        public object Clone()
        {
            // Builds a new centroid tuple and keeps a null centroid null.
            return new RoomAdditionalProperties()
            {
                Name = Name,
                Centroid = Centroid != null ? new Tuple<int, int>(Centroid.Item1, Centroid.Item2) : null,
                LabelSize = LabelSize,
                Border = Border
            };
        }

        public override string ToString()
        {
            var builder = new StringBuilder(string.Format("{{Name:{0}, LabelSize:{1}, Border:{2}, Centroid:{{", Name, LabelSize, Border));
            if (Centroid != null)
            {
                builder.Append(string.Format("{0}:{1}", Centroid.Item1, Centroid.Item2));
            }
            return builder.Append("}}").ToString();
        }
    }
}
