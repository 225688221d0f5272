// Stand-in for the UI toolkit's angle in radians.
namespace Tizen.NUI
{
    public class Radian
    {
        public Radian()
        {
        }

        public Radian(float value)
        {
            Value = value;
        }

        public Radian(Degree degree)
        {
            Value = degree.Value * (float)global::System.Math.PI / 180f;
        }

        public float Value { get; set; }

        public float ConvertToFloat() => Value;
    }
}
