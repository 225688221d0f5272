// Stand-in for the UI toolkit's integer size (width, height).
namespace Tizen.NUI
{
    public class Size2D
    {
        public Size2D()
        {
        }

        public Size2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public static Size2D operator +(Size2D a, Size2D b) => new Size2D(a.Width + b.Width, a.Height + b.Height);
        public static Size2D operator -(Size2D a, Size2D b) => new Size2D(a.Width - b.Width, a.Height - b.Height);
        public static Size2D operator *(Size2D a, int s) => new Size2D(a.Width * s, a.Height * s);
        public static Size2D operator /(Size2D a, int s) => new Size2D(a.Width / s, a.Height / s);

        public override bool Equals(object obj) => obj is Size2D o && o.Width == Width && o.Height == Height;
        public override int GetHashCode() => (Width, Height).GetHashCode();
        public override string ToString() => "(" + Width + ", " + Height + ")";
    }
}
