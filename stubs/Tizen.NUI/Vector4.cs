// Stand-in for the UI toolkit's four-component float vector.
namespace Tizen.NUI
{
    public class Vector4
    {
        /// <summary>A radius given per corner where one radius is kept: the first corner's.</summary>
        public static implicit operator float(Vector4 v) => v?.X ?? 0f;

        public Vector4()
        {
        }

        public Vector4(float[] array) : this(array[0], array[1], array[2], array[3])
        {
        }

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }
        public float R { get => X; set => X = value; }
        public float G { get => Y; set => Y = value; }
        public float B { get => Z; set => Z = value; }
        public float A { get => W; set => W = value; }

        public static implicit operator Vector4(Color c) => c == null ? null : new Vector4(c.R, c.G, c.B, c.A);
        public static implicit operator Color(Vector4 v) => v == null ? null : new Color(v.X, v.Y, v.Z, v.W);

        public override bool Equals(object obj) => obj is Vector4 o && o.X == X && o.Y == Y && o.Z == Z && o.W == W;
        public override int GetHashCode() => (X, Y, Z, W).GetHashCode();
        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ", " + W + ")";
    }
}
