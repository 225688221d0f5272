// Stand-in for the UI toolkit's three-component float vector.
namespace Tizen.NUI
{
    public class Vector3 : global::System.IDisposable
    {
        public Vector3()
        {
        }

        /// <summary>Nothing native to free here.</summary>
        public void Dispose()
        {
        }

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>All three components the same.</summary>
        public Vector3(float xyz) : this(xyz, xyz, xyz)
        {
        }

        public static Vector3 Zero => new Vector3(0, 0, 0);
        public static Vector3 One => new Vector3(1, 1, 1);
        public static Vector3 XAxis => new Vector3(1, 0, 0);
        public static Vector3 YAxis => new Vector3(0, 1, 0);
        public static Vector3 ZAxis => new Vector3(0, 0, 1);

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
        public float Depth { get => Z; set => Z = value; }

        /// <summary>
        /// Any index of 2 or more gives Z in this stub, unlike the toolkit, which rejects an index
        /// above 2.
        /// </summary>
        public float this[uint index] => index == 0 ? X : index == 1 ? Y : Z;

        public float Length() => (float)global::System.Math.Sqrt(X * X + Y * Y + Z * Z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator *(Vector3 a, float s) => new Vector3(a.X * s, a.Y * s, a.Z * s);
        public static Vector3 operator /(Vector3 a, float s) => new Vector3(a.X / s, a.Y / s, a.Z / s);

        public override bool Equals(object obj) => obj is Vector3 o && o.X == X && o.Y == Y && o.Z == Z;
        public override int GetHashCode() => (X, Y, Z).GetHashCode();
        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }
}
