// Stand-in for the UI toolkit's wheel event data (Tizen.NUI.Wheel); the launcher has no pointer,
// so no wheel event is ever raised.
namespace Tizen.NUI
{
    public class Wheel
    {
        public enum WheelType
        {
            MouseWheel,
            CustomWheel,
        }

        public WheelType Type { get; set; }

        public int Direction { get; set; }

        public int Z { get; set; }
    }
}
