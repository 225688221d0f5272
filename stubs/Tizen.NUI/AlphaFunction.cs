// Stand-in for the UI toolkit's alpha functions: the easing that maps an animation's progress
// (0..1) to the share of the change applied: a built-in curve or a cubic bezier.
using System;

namespace Tizen.NUI
{
    public class AlphaFunction : BaseHandle
    {
        public enum BuiltinFunctions
        {
            Default,
            Linear,
            Reverse,
            EaseInSquare,
            EaseOutSquare,
            EaseIn,
            EaseOut,
            EaseInOut,
            EaseInSine,
            EaseOutSine,
            EaseInOutSine,
            Bounce,
            Sin,
            EaseOutBack,
        }

        readonly BuiltinFunctions builtin = BuiltinFunctions.Default;
        readonly Vector2 controlPoint1;
        readonly Vector2 controlPoint2;

        public AlphaFunction()
        {
        }

        public AlphaFunction(BuiltinFunctions function)
        {
            builtin = function;
        }

        /// <summary>A cubic bezier from (0,0) to (1,1) with the two control points.</summary>
        public AlphaFunction(Vector2 controlPoint0, Vector2 controlPoint1)
        {
            // Unlike the toolkit, which clamps the control points' x components to 0..1 so the
            // curve's x keeps rising, this stub stores both points as given, and the bisection in
            // Bezier relies on x rising with the curve parameter.
            this.controlPoint1 = controlPoint0;
            this.controlPoint2 = controlPoint1;
        }

        public float Evaluate(float progress)
        {
            float t = Math.Clamp(progress, 0f, 1f);
            if (controlPoint1 != null)
            {
                return Bezier(t);
            }
            switch (builtin)
            {
                case BuiltinFunctions.Reverse:
                    return 1 - t;
                case BuiltinFunctions.EaseInSquare:
                    return t * t;
                case BuiltinFunctions.EaseOutSquare:
                    return 1 - (1 - t) * (1 - t);
                case BuiltinFunctions.EaseIn:
                    return t * t * t;
                case BuiltinFunctions.EaseOut:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case BuiltinFunctions.EaseInOut:
                    return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case BuiltinFunctions.EaseInSine:
                    return 1 - (float)Math.Cos(t * Math.PI / 2);
                case BuiltinFunctions.EaseOutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case BuiltinFunctions.EaseInOutSine:
                    return 0.5f - (float)Math.Cos(t * Math.PI) / 2;
                case BuiltinFunctions.Bounce:
                case BuiltinFunctions.Sin:
                    return (float)Math.Sin(t * Math.PI);
                case BuiltinFunctions.EaseOutBack:
                    {
                        float u = t - 1;
                        return 1 + u * u * (2.70158f * u + 1.70158f);
                    }
                default:
                    return t;
            }
        }

        /// <summary>Finds the curve's parameter whose x is the progress, and returns its y.</summary>
        float Bezier(float x)
        {
            float lo = 0, hi = 1, s = x;
            for (int i = 0; i < 30; i++)
            {
                s = (lo + hi) / 2;
                if (Cubic(s, controlPoint1.X, controlPoint2.X) < x)
                {
                    lo = s;
                }
                else
                {
                    hi = s;
                }
            }
            return Cubic(s, controlPoint1.Y, controlPoint2.Y);
        }

        static float Cubic(float s, float p1, float p2)
        {
            float u = 1 - s;
            return 3 * u * u * s * p1 + 3 * u * s * s * p2 + s * s * s;
        }
    }
}
