// Stand-in for the UI toolkit's angle in degrees.
namespace Tizen.NUI
{
    public class Degree
    {
        public Degree()
        {
        }

        public Degree(float value)
        {
            Value = value;
        }

        public Degree(Radian radian)
        {
            Value = radian.Value * 180f / (float)global::System.Math.PI;
        }

        public float Value { get; set; }

        public static implicit operator Radian(Degree d) => d == null ? null : new Radian(d);
    }
}
