// Stand-in for the platform's media rectangle (Tizen.Multimedia.Rectangle): a region of the
// picture, e.g. the part of the screen a player shows its video in.
namespace Tizen.Multimedia
{
    public struct Rectangle
    {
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

        public override string ToString() => X + "," + Y + " " + Width + "x" + Height;
    }
}
