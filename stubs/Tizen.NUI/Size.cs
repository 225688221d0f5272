// Stand-in for the UI toolkit's float size (width, height, depth).
namespace Tizen.NUI
{
    public class Size : global::System.IDisposable
    {
        /// <summary>
        /// Nothing native to free here, unlike the toolkit's Size, which releases its native
        /// object.
        /// </summary>
        public void Dispose()
        {
        }

        public Size()
        {
        }

        public Size(float width, float height, float depth = 0)
        {
            Width = width;
            Height = height;
            Depth = depth;
        }

        public Size(Vector3 v) : this(v.X, v.Y, v.Z)
        {
        }

        public Size(Size2D s) : this(s.Width, s.Height, 0)
        {
        }

        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }

        public static Size Zero => new Size(0, 0, 0);

        public static Size operator +(Size a, Size b) => new Size(a.Width + b.Width, a.Height + b.Height, a.Depth + b.Depth);
        public static Size operator -(Size a, Size b) => new Size(a.Width - b.Width, a.Height - b.Height, a.Depth - b.Depth);
        public static Size operator *(Size a, float s) => new Size(a.Width * s, a.Height * s, a.Depth * s);
        public static Size operator /(Size a, float s) => new Size(a.Width / s, a.Height / s, a.Depth / s);

        public static implicit operator Size(Size2D s) => s == null ? null : new Size(s.Width, s.Height, 0);
        public static implicit operator Vector3(Size s) => s == null ? null : new Vector3(s.Width, s.Height, s.Depth);
        public static implicit operator Size(Vector3 v) => v == null ? null : new Size(v.X, v.Y, v.Z);

        public override bool Equals(object obj) => obj is Size o && o.Width == Width && o.Height == Height && o.Depth == Depth;
        public override int GetHashCode() => (Width, Height, Depth).GetHashCode();
        public override string ToString() => "(" + Width + ", " + Height + ", " + Depth + ")";
    }
}
