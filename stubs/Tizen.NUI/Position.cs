// Stand-in for the UI toolkit's float position (x, y, z).
namespace Tizen.NUI
{
    public class Position : global::System.IDisposable
    {
        /// <summary>
        /// Nothing native to free here, unlike the toolkit's Position, which releases its native
        /// object.
        /// </summary>
        public void Dispose()
        {
        }

        public Position()
        {
        }

        public Position(float x, float y, float z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Position(Vector3 v) : this(v.X, v.Y, v.Z)
        {
        }

        public Position(Position2D p) : this(p.X, p.Y, 0)
        {
        }

        /// <summary>The top-left corner as a parent origin and as a pivot point (as PivotPoint.TopLeft).</summary>
        public static Position ParentOriginTopLeft => new Position(0, 0, 0.5f);
        /// <summary>The centre-left anchor point, as a view's ParentOrigin / PivotPoint value names it (view.ParentOrigin.CenterLeft).</summary>
        public Position CenterLeft => new Position(0, 0.5f, 0.5f);
        public Position Center => new Position(0.5f, 0.5f, 0.5f);
        public Position TopLeft => new Position(0, 0, 0.5f);
        public Position TopRight => new Position(1, 0, 0.5f);
        public Position BottomLeft => new Position(0, 1, 0.5f);
        public Position BottomRight => new Position(1, 1, 0.5f);
        public Position TopCenter => new Position(0.5f, 0, 0.5f);
        public Position BottomCenter => new Position(0.5f, 1, 0.5f);
        public Position CenterRight => new Position(1, 0.5f, 0.5f);
        public static Position Zero => new Position(0, 0, 0);

        public float this[uint index] => index == 0 ? X : index == 1 ? Y : Z;
        public static Position PivotPointTopLeft => new Position(0, 0, 0.5f);
        public static Position PivotPointTopRight => new Position(1, 0, 0.5f);
        public static Position PivotPointCenter => new Position(0.5f, 0.5f, 0.5f);
        public static Position ParentOriginCenter => new Position(0.5f, 0.5f, 0.5f);

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public static Position operator +(Position a, Position b) => new Position(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Position operator -(Position a, Position b) => new Position(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Position operator *(Position a, float s) => new Position(a.X * s, a.Y * s, a.Z * s);
        public static Position operator /(Position a, float s) => new Position(a.X / s, a.Y / s, a.Z / s);
        public static Position operator /(Position a, Position b) => new Position(a.X / b.X, a.Y / b.Y, a.Z / b.Z);

        public static implicit operator Position(Position2D p) => p == null ? null : new Position(p.X, p.Y, 0);
        public static implicit operator Vector3(Position p) => p == null ? null : new Vector3(p.X, p.Y, p.Z);
        public static implicit operator Position(Vector3 v) => v == null ? null : new Position(v.X, v.Y, v.Z);

        public override bool Equals(object obj) => obj is Position o && o.X == X && o.Y == Y && o.Z == Z;
        public override int GetHashCode() => (X, Y, Z).GetHashCode();
        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }
}
