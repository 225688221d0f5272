// Stand-in for the UI toolkit's integer rectangle.
namespace Tizen.NUI
{
    public class Rectangle
    {
        public Rectangle()
        {
        }

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public int Left() => X;
        public int Right() => X + Width;
        public int Top() => Y;
        public int Bottom() => Y + Height;

        public override bool Equals(object obj) => obj is Rectangle o && o.X == X && o.Y == Y && o.Width == Width && o.Height == Height;
        public override int GetHashCode() => (X, Y, Width, Height).GetHashCode();
        public override string ToString() => "(" + X + ", " + Y + ", " + Width + ", " + Height + ")";
    }
}
