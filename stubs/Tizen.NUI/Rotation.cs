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

        public override bool Equals(object obj) => obj is Rotation o && o.Angle.Value == Angle.Value && Equals(o.Axis, Axis);
        public override int GetHashCode() => Angle.Value.GetHashCode();

        public void Dispose()
        {
        }
    }
}
