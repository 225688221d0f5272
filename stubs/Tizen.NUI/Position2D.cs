// Stand-in for the UI toolkit's integer position (x, y).
namespace Tizen.NUI
{
    public class Position2D
    {
        public Position2D()
        {
        }

        public Position2D(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }

        public static Position2D operator +(Position2D a, Position2D b) => new Position2D(a.X + b.X, a.Y + b.Y);
        public static Position2D operator -(Position2D a, Position2D b) => new Position2D(a.X - b.X, a.Y - b.Y);
        public static Position2D operator *(Position2D a, int s) => new Position2D(a.X * s, a.Y * s);
        public static Position2D operator /(Position2D a, int s) => new Position2D(a.X / s, a.Y / s);

        public override bool Equals(object obj) => obj is Position2D o && o.X == X && o.Y == Y;
        public override int GetHashCode() => (X, Y).GetHashCode();
        public override string ToString() => "(" + X + ", " + Y + ")";

        /// <summary>
        /// Empty in this stub, unlike the toolkit's, which releases the native object behind it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
