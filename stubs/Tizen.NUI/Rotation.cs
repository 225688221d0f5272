// Stand-in for the UI toolkit's rotation: an angle about an axis (kept, not composed).
namespace Tizen.NUI
{
    public class Rotation : global::System.IDisposable
    {
        public Rotation()
        {
            Angle = new Radian(0);
            Axis = new Vector3(0, 0, 1);
        }

        /// <summary>
        /// The axis is kept as given, so GetAxisAngle and Equals see an unnormalised axis, while
        /// the toolkit's Rotation stores a quaternion built from the normalised axis.
        /// </summary>
        public Rotation(Radian angle, Vector3 axis)
        {
            Angle = angle;
            Axis = axis;
        }

        public Radian Angle { get; }
        public Vector3 Axis { get; }

        public bool GetAxisAngle(Vector3 axis, Radian angle)
        {
            axis.X = Axis.X;
            axis.Y = Axis.Y;
            axis.Z = Axis.Z;
            angle.Value = Angle.Value;
            return true;
        }

        /// <summary>The rotation b followed by a (quaternion product), as an angle about an axis.</summary>
        public static Rotation operator *(Rotation a, Rotation b)
        {
            var (aw, ax, ay, az) = a.Quaternion();
            var (bw, bx, by, bz) = b.Quaternion();
            float w = aw * bw - ax * bx - ay * by - az * bz;
            float x = aw * bx + ax * bw + ay * bz - az * by;
            float y = aw * by - ax * bz + ay * bw + az * bx;
            float z = aw * bz + ax * by - ay * bx + az * bw;
            float s = (float)global::System.Math.Sqrt(global::System.Math.Max(0, 1 - w * w));
            float angle = 2 * (float)global::System.Math.Acos(global::System.Math.Clamp(w, -1f, 1f));
            return s < 1e-6f ? new Rotation() : new Rotation(new Radian(angle), new Vector3(x / s, y / s, z / s));
        }

        (float, float, float, float) Quaternion()
        {
            float len = Axis == null ? 0 : Axis.Length();
            if (len < 1e-6f)
            {
                return (1, 0, 0, 0);
            }
            float half = Angle.Value / 2;
            float s = (float)global::System.Math.Sin(half) / len;
            return ((float)global::System.Math.Cos(half), Axis.X * s, Axis.Y * s, Axis.Z * s);
        }

        public override bool Equals(object obj) => obj is Rotation o && o.Angle.Value == Angle.Value && Equals(o.Axis, Axis);
        public override int GetHashCode() => Angle.Value.GetHashCode();

        public void Dispose()
        {
        }
    }
}
