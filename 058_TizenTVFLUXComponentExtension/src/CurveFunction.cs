using System;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Easing of the list's motions: the progress of a motion (0..1 of its duration) and the value
    /// between a start and an end on one of the curves of <see cref="CurveType"/>.
    /// </summary>
    internal static class CurveFunction
    {
        /// <summary>Linear progress of the motion, 0 before it starts and 1 once it is done.</summary>
        public static float CurrentProgress(ref SRatio ratio)
        {
            if (ratio.FlagDone())
            {
                return 1.0f;
            }
            float elapsed = SRatio.Clock.ElapsedMilliseconds - ratio.startMs;
            return Math.Clamp(elapsed / ratio.durationMs, 0.0f, 1.0f);
        }

        /// <summary>The value at this progress from sour to dest on the curve.</summary>
        public static float CalculateCurrentFloatFixed(float sour, float dest, float progress, CurveType curveType)
        {
            if (progress <= 0.0f)
            {
                return sour;
            }
            if (progress >= 1.0f)
            {
                return dest;
            }
            return sour + (dest - sour) * Ease(progress, curveType);
        }

        static float Ease(float t, CurveType curveType)
        {
            switch (curveType)
            {
                case CurveType.Line:
                    return t;
                case CurveType.Jump:
                    return 1.0f;
                case CurveType.FocusIn:
                case CurveType.FocusOut:
                    // InOutCubic
                    return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case CurveType.Sin2:
                    {
                        float s = (float)Math.Sin(t * Math.PI / 2);
                        return s * s;
                    }
                case CurveType.Sin:
                    // half a sine, +1 at the start down to 0: the remaining share falls that way
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case CurveType.SinSin:
                    return (float)Math.Sin(t * Math.PI / 2);
                case CurveType.UXScroll:
                    // OutQuint: a fast start that settles softly
                    return 1 - (float)Math.Pow(1 - t, 5);
                default:
                    // Normal / Basic: OutCubic
                    return 1 - (float)Math.Pow(1 - t, 3);
            }
        }
    }
}
