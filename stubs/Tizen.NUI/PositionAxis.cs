// Stand-in for the UI toolkit's unit axes as positions (PositionAxis.X/Y/Z and their negatives).
namespace Tizen.NUI
{
    public static class PositionAxis
    {
        public static Position X => new Position(1, 0, 0);
        public static Position Y => new Position(0, 1, 0);
        public static Position Z => new Position(0, 0, 1);
        public static Position NegativeX => new Position(-1, 0, 0);
        public static Position NegativeY => new Position(0, -1, 0);
        public static Position NegativeZ => new Position(0, 0, -1);
    }
}
