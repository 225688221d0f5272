/*
 * Holds a mutable X, Y pair in FLUX units and compares by value.
 */
namespace Tizen.TV.FLUX
{
    /// <summary>A position in FLUX units (see <see cref="UnitSize"/> for the unit).</summary>
    public partial class UnitPosition
    {
        public UnitPosition()
        {
        }

        public UnitPosition(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }

        /// <summary>
        /// Equal X and Y means equal, and the hash uses both, so equal positions hash alike;
        /// ToString gives "3,4" for (3, 4).
        /// </summary>
        public override bool Equals(object obj) => obj is UnitPosition other && other.X == X && other.Y == Y;

        public override int GetHashCode() => (X, Y).GetHashCode();

        public override string ToString() => X + "," + Y;
    }
}
