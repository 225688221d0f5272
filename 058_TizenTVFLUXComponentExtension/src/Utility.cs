using System;
using System.ComponentModel;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Data type for synchronized curve.
    /// </summary>
    internal struct SScale
    {
        public float curr;
        public float sour;
        public float dest;
        public SRatio ratio;
    }

    /// <summary>
    /// Do not modify value of the Type.
    /// </summary>
    enum CurveType
    {
        Normal  = 0, /**< Easing curve for normal behavior */
        UXScroll  = 1, /**< Enhanced easing curve for UX scrolling */
        FocusIn   = 2, /**< InOutCubic for ease-in (For the target. Not the source) */
        FocusOut  = 3, /**< InOutCubic for ease-out (For the source. Not the target) */
        Sin2      = 4, /**< Sine curve raised popwer of 2 */
        Sin       = 5, /**< Sine curve half, +1 ~ 0 */
        SinSin    = 6, /**< Sine curve quarter, 0 ~ +1 */
        Jump      = 7, /**< The easing for jumping */
        Line      = 8, /**< Just linear */
        Basic     = 9,
    }
}
