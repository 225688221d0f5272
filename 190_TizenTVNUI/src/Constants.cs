using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>The TV's motion values: bezier control points of its curves and focus durations (ms).</summary>
    public static class Constants
    {
        public static Vector2 CURVE_BASIC_V1 => new Vector2(0.17f, 0.17f);
        public static Vector2 CURVE_BASIC_V2 => new Vector2(0.2f, 1f);
        public static Vector2 CURVE_OUT_V1 => new Vector2(0.17f, 0.17f);
        public static Vector2 CURVE_OUT_V2 => new Vector2(0.67f, 1f);
        public static Vector2 CURVE_ELASTIC_V1 => new Vector2(0.3f, 0f);
        public static Vector2 CURVE_ELASTIC_V2 => new Vector2(0.1f, 1f);

        public const int DURATION_FOCUS_IN = 500;
        public const int DURATION_FOCUS_OUT = 334;
    }
}
