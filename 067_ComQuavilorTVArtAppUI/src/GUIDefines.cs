/*
 * Holds shared layout and animation constants: the window size in units, fixed item sizes, colour
 * chip and font style names, and easing curves. The window unit size comes from TVWindow once, on
 * the first read of WINDOW_UNIT_SIZE, WINDOW_UNIT_WIDTH or WINDOW_UNIT_HEIGHT. It is then cached
 * in window_size until the setter replaces it. WINDOW_WIDTH and WINDOW_HEIGHT read through the
 * unit width and height getters. ANGLE is a separate stored value that is logged when it changes.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    ///     Define V-Grid Item Size
    /// </summary>
    /// <remarks>
    ///     Version = 1.0
    /// </remarks>
    public class GUIDefines
    {
        /// <summary>
        /// The width of the window
        /// </summary>
        /// <since_internal>1.0</since_internal>
        public static int WINDOW_WIDTH => WINDOW_UNIT_WIDTH;
        /// <summary>
        /// The height of the window
        /// </summary>
        /// <since_internal>1.0</since_internal>
        public static int WINDOW_HEIGHT => WINDOW_UNIT_HEIGHT;

        /// <summary>Sizes in units (SSn = n units).</summary>
        public enum SizeUnit
        {
            /// <summary>
            /// Each member's value equals its unit count, so casting it to int gives the size
            /// directly.
            /// </summary>
            SS4 = 4,
            SS6 = 6,
            SS8 = 8,
            SS10 = 10,
            SS43 = 43,
            SS45 = 45,
        }

        /// <summary>Colour chips of the app's texts.</summary>
        public class ColorTheme
        {
            public const string CC_Basic1100 = "CC_Basic1100";
            public const string CC_Basic180 = "CC_Basic180";
        }

        public class Font
        {
            /// <summary>
            /// The suffix rises in steps of 100, from 100 to 800; the constant names drop the
            /// underscore that the string values keep.
            /// </summary>
            public const string QuavilorOneUI100 = "QuavilorOneUI_100";
            public const string QuavilorOneUI200 = "QuavilorOneUI_200";
            public const string QuavilorOneUI300 = "QuavilorOneUI_300";
            public const string QuavilorOneUI400 = "QuavilorOneUI_400";
            public const string QuavilorOneUI500 = "QuavilorOneUI_500";
            public const string QuavilorOneUI600 = "QuavilorOneUI_600";
            public const string QuavilorOneUI700 = "QuavilorOneUI_700";
            public const string QuavilorOneUI800 = "QuavilorOneUI_800";
        }

        public class Animation
        {
            /// <summary>
            /// Plain strings equal to their own constant names; nothing here checks them against
            /// real property names.
            /// </summary>
            public const string Opacity = "Opacity";
            public const string UnitPositionY = "UnitPositionY";
            public const string Scale = "Scale";

            /// <summary>
            /// Each curve is a cubic Bezier easing defined by two control points, with the end
            /// points fixed at (0,0) and (1,1).
            /// </summary>
            public static readonly AlphaFunction AlphaFunctionBasic = new AlphaFunction(new Vector2(0.30f, 0.0f), new Vector2(0.15f, 1.0f));
            public static readonly AlphaFunction AlphaFunctionSinInOut70 = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.3f, 1f));
            public static readonly AlphaFunction AlphaFunctionAiry = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.7f, 1f));
            /// <summary>
            /// A second control point with y = 2 lifts the curve above 1, so the animated value
            /// overshoots its target before it settles.
            /// </summary>
            public static readonly AlphaFunction AlphaFunctionElastic = new AlphaFunction(new Vector2(0.21f, 2f), new Vector2(0.14f, 1f));
            /// <summary>
            /// Both control points lie on the diagonal, so progress is proportional to time.
            /// </summary>
            public static readonly AlphaFunction AlphaFunctionLinear = new AlphaFunction(new Vector2(0.0f, 0.0f), new Vector2(1f, 1f));
        }

        /// <summary>
        /// Null means the size has not been fetched yet; the three getters below fill it on demand
        /// and share the same cached object.
        /// </summary>
        private static UnitSize window_size = null;
        /// <summary>
        /// Only stored and logged; changing it does not refresh window_size.
        /// </summary>
        private static int angle = 0;

        /// <summary>
        /// Fixed sizes for each item kind, created once when the class is first used and shared by
        /// every caller.
        /// </summary>
        public static readonly UnitSize SurveyCardItemSize = new UnitSize(109, 10);
        public static readonly UnitSize CouponCardItemSize = new UnitSize(103, 12);
        public static readonly UnitSize AlphabetCardItemSize = new UnitSize(3, 4);
        public static readonly UnitSize ImportUSBCardItemSize = new UnitSize(63, 10);
        public static readonly UnitSize FolderCardItemSize = new UnitSize(42, 60);
        public static readonly UnitSize GridItemSize = new UnitSize(48, 27);
        public static readonly UnitSize DetailListItemSize = new UnitSize(39, 33);

        /// <summary>
        /// The unit size of the window
        /// </summary>
        /// <since_internal>1.0</since_internal>
        public static UnitSize WINDOW_UNIT_SIZE
        {
            get
            {
                if (window_size == null)
                {
                    // Queried only while the cache is empty, so a later window change is seen only
                    // after the setter is called.
                    window_size = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
                }

                return window_size;
            }

            set
            {
                // value is dereferenced here, so assigning null throws before the cache changes; a
                // non-null value applies to all later reads.
                ArtLog.E(string.Format("Window size is updated {0}-{1}", value.Width, value.Height));
                window_size = value;
            }
        }

        /// <summary>
        /// The angle of the window
        /// </summary>
        /// <since_internal>1.0</since_internal>
        public static int ANGLE
        {
            get => angle;

            set
            {
                ArtLog.E(string.Format("Angle is updated to {0}", value));
                angle = value;
            }
        }

        /// <summary>
        /// The width unit of the window
        /// </summary>
        /// <since_internal>1.0</since_internal>
        public static int WINDOW_UNIT_WIDTH
        {
            get
            {
                if (window_size == null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
                }

                return window_size.Width;
            }
        }
        /// <summary>
        /// The height unit of the window
        /// </summary>
        /// <since_internal>1.0</since_internal>
        public static int WINDOW_UNIT_HEIGHT
        {
            get
            {
                if (window_size == null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
                }

                return window_size.Height;
            }
        }
    }
}
