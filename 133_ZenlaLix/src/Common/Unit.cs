/*
 * Holds three integer coordinates, each starting at a sentinel that marks it unassigned, and
 * compares units by their X, Y and Z values.
 */
using System;
using static ZenlaLix.Common.Extensions;

namespace ZenlaLix.Common
{
    public class Unit : ICloneable
    {
        /// <summary>
        /// A coordinate holding this value reads as unassigned, so a real coordinate of -1000000
        /// cannot be told apart from one never set.
        /// </summary>
        public static readonly int UnassignedUnitValue = -1000000;

        public int X { get; set; } = UnassignedUnitValue;
        public int Y { get; set; } = UnassignedUnitValue;
        public int Z { get; set; } = UnassignedUnitValue;

        public object Clone()
        {
            return new Unit()
            {
                X = this.X,
                Y = this.Y,
                Z = this.Z
            };
        }

        /// <summary>
        /// A reference match returns early. A non-Unit or null obj fails the as cast and gives
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            var other = obj as Unit;
            if (other == null) return false;
            else
                return X == other.X
                    && Y == other.Y
                    && Z == other.Z;
        }
        /// <summary>
        /// XOR of the three hashes, so equal units hash equally, but permutations collide: (1,2,3)
        /// and (3,2,1) both give 0. A fresh unit gives -1000000 ^ -1000000 ^ -1000000 = -1000000.
        /// </summary>
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        public override string ToString()
        {
            return $"{{X:{X}, Y:{Y}, Z:{Z}}}";
        }
    }
}
