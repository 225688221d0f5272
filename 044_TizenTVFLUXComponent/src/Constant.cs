using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// FLUX constants: the text size steps (T12 ... T68, in points), the opacity of a dimmed
    /// (disabled) component and of a normal one, and the motion curves of the FLUX principles.
    /// </summary>
    public static partial class Constant
    {
        public const int T12 = 12;
        public const int T16 = 16;
        public const int T20 = 20;
        public const int T24 = 24;
        public const int T28 = 28;
        public const int T32 = 32;
        public const int T36 = 36;
        public const int T40 = 40;
        public const int T42 = 42;
        public const int T44 = 44;
        public const int T48 = 48;
        public const int T52 = 52;
        public const int T56 = 56;
        public const int T60 = 60;
        public const int T64 = 64;
        public const int T68 = 68;
        public const int T72 = 72;

        public const float OPACITY_DIM = 0.4f;
        public const float OPACITY_ORIGINAL = 1.0f;

        // The two control points (V1, V2) of each motion curve: callers build the curve as
        // new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2).
        public static Vector2 CURVE_BASIC_V1 => new Vector2(0.17f, 0.17f);
        public static Vector2 CURVE_BASIC_V2 => new Vector2(0.2f, 1f);
        public static Vector2 CURVE_OUT_V1 => new Vector2(0.17f, 0.17f);
        public static Vector2 CURVE_OUT_V2 => new Vector2(0.67f, 1f);
        public static Vector2 CURVE_ELASTIC_V1 => new Vector2(0.3f, 0f);
        public static Vector2 CURVE_ELASTIC_V2 => new Vector2(0.1f, 1f);
    }
}
