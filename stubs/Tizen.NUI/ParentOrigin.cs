// Stand-in for the UI toolkit's parent origins: where in its parent a view is anchored (0..1).
namespace Tizen.NUI
{
    public static class ParentOrigin
    {
        public static float Top => 0;
        public static float Bottom => 1;
        public static float Left => 0;
        public static float Right => 1;
        public static float Middle => 0.5f;
        public static Position TopLeft => new Position(0, 0, 0.5f);
        public static Position TopCenter => new Position(0.5f, 0, 0.5f);
        public static Position TopRight => new Position(1, 0, 0.5f);
        public static Position CenterLeft => new Position(0, 0.5f, 0.5f);
        public static Position Center => new Position(0.5f, 0.5f, 0.5f);
        public static Position CenterRight => new Position(1, 0.5f, 0.5f);
        public static Position BottomLeft => new Position(0, 1, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1, 0.5f);
        public static Position BottomRight => new Position(1, 1, 0.5f);
    }
}
