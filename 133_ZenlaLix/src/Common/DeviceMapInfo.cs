/*
 * Holds a device's map state: two flags for shown and placed, plus position and size as Unit
 * values. Clone copies the flags and clones each Unit, so a copy never shares Position or Size
 * with its source. Equals compares all four members.
 */
using System;

namespace ZenlaLix.Common
{
    /// <summary>
    /// IoT Device Data on Map
    /// </summary>
    public class DeviceMapInfo : ICloneable
    {

        /// <summary>
        /// isVisible
        /// </summary>
        public bool Visible { get; set; }
        /// <summary>
        /// isPlaced
        /// </summary>
        public bool Placed { get; set; }
        /// <summary>
        /// Position
        /// </summary>
        public Unit Position { get; set; } = new Unit();
        /// <summary>
        /// Size
        /// </summary>
        public Unit Size { get; set; } = new Unit();
        /// <summary>
        /// A null Position or Size stays null in the copy, and so does a Unit.Clone result that is
        /// not a Unit, because of the as cast.
        /// </summary>
        public object Clone() =>
            new DeviceMapInfo
            {
                Visible = Visible,
                Placed = Placed,
                Position = Position?.Clone() as Unit,
                Size = Size?.Clone() as Unit
            };

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            if (obj is DeviceMapInfo)
            {
                var other = obj as DeviceMapInfo;
                return (Visible == other.Visible) && (Placed == other.Placed) && Position.Equals(other.Position) && Size.Equals(other.Size);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Visible and Placed are left out, so objects that differ only in those flags share a
            // hash code.
            return Position.GetHashCode() ^ Size.GetHashCode();
        }

        public override string ToString()
        {
            return $"{{Visible:{Visible}, Placed:{Placed}, Position:{Position}, Size:{Size}}}";
        }
    }
}
