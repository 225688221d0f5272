using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// FLUX constants: the text size steps (T12 ... T68, in points), the opacity of a dimmed
    /// (disabled) component and of a normal one, and the motion curves of the FLUX principles.
    /// </summary>
    public static partial class Constant
    {
        public const float T12 = 12;
        public const float T16 = 16;
        public const float T20 = 20;
        public const float T24 = 24;
        public const float T28 = 28;
        public const float T32 = 32;
        public const float T36 = 36;
        public const float T40 = 40;
        public const float T44 = 44;
        public const float T48 = 48;
        public const float T52 = 52;
        public const float T56 = 56;
        public const float T60 = 60;
        public const float T64 = 64;
        public const float T68 = 68;

        public const float OPACITY_DIM = 0.4f;
        public const float OPACITY_ORIGINAL = 1.0f;

        public static AlphaFunction CURVE_BASIC_V1 => new AlphaFunction(new Vector2(0.17f, 0.17f), new Vector2(0.2f, 1f));
        public static AlphaFunction CURVE_BASIC_V2 => new AlphaFunction(new Vector2(0.33f, 0f), new Vector2(0.2f, 1f));
        public static AlphaFunction CURVE_OUT_V1 => new AlphaFunction(new Vector2(0.17f, 0.17f), new Vector2(0.67f, 1f));
        public static AlphaFunction CURVE_OUT_V2 => new AlphaFunction(new Vector2(0.33f, 0f), new Vector2(0.67f, 1f));
        public static AlphaFunction CURVE_ELASTIC_V1 => new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.1f, 1f));
        public static AlphaFunction CURVE_ELASTIC_V2 => new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1f));
    }
}
