// Stand-in for the UI toolkit's two-component float vector.
namespace Tizen.NUI
{
    public class Vector2
    {
        public static Vector2 Zero => new Vector2(0, 0);

        public Vector2()
        {
        }

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }

        public float this[uint index] => index == 0 ? X : Y;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator *(Vector2 a, float s) => new Vector2(a.X * s, a.Y * s);
        public static Vector2 operator /(Vector2 a, float s) => new Vector2(a.X / s, a.Y / s);

        public static implicit operator Vector2(Size2D s) => s == null ? null : new Vector2(s.Width, s.Height);
        public static implicit operator Size2D(Vector2 v) => v == null ? null : new Size2D((int)v.X, (int)v.Y);

        public override bool Equals(object obj) => obj is Vector2 o && o.X == X && o.Y == Y;
        public override int GetHashCode() => (X, Y).GetHashCode();
        public override string ToString() => "(" + X + ", " + Y + ")";
    }
}
