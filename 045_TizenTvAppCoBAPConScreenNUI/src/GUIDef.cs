/*
 * Holds static window, sidebar and content sizes, a shared easing curve, a target app id and the
 * multi-mode flag. The window unit size is fetched from the window on first read and cached until
 * ResetWindowSize. Sidebar widths and MULTIMODE read ResourcePConScreen.workMode on every access,
 * so they follow mode changes without a reset.
 */
using Tizen.TV.FLUX;
using Tizen.Tv.App.CoBA.PConScreen.Library;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.NUI;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    public class GUIDef
    {
        /// <summary>
        /// Null until the first width or height read, then reused by both properties.
        /// </summary>
        private static UnitSize window_size = null;

        public static int WINDOW_WIDTH_WORKSPACE
        {
            get
            {
                if (window_size == null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Window.Instance);
                }
                return window_size.Width;
            }
        }

        public static int WINDOW_HEIGHT_WORKSPACE
        {
            get
            {
                if (window_size == null)
                {
                    window_size = TVWindow.GetWindowUnitSize(Window.Instance);
                }
                return window_size.Height;
            }
        }
        /// <summary>
        /// Refetches the size immediately. Without this call after a window resize, every derived
        /// size keeps the old value.
        /// </summary>
        public static void ResetWindowSize()
        {
            window_size = TVWindow.GetWindowUnitSize(Window.Instance);
        }
        public static int WINDOW_UNIT_WIDTH
        {
            get
            {
                return WINDOW_WIDTH_WORKSPACE;
            }
        }

        public static int WINDOW_UNIT_HEIGHT
        {
            get
            {
                return WINDOW_HEIGHT_WORKSPACE;
            }
        }

        /// <summary>
        /// 12 units in work mode, otherwise 0, so no sidebar space is reserved outside work mode.
        /// </summary>
        public static int SIDEBAR_FOLDED_WIDTH
        {
            get
            {
                if(ResourcePConScreen.workMode)
                {
                    return 12;
                }

                return 0;
             }
        }

        /// <summary>
        /// For example, with a 100-unit-wide window, content is 88 units in work mode and 100
        /// otherwise.
        /// </summary>
        public static int CONTENT_WIDTH
        {
            get
            {
                return WINDOW_WIDTH_WORKSPACE - SIDEBAR_FOLDED_WIDTH;
            }
        }
        public static int SIDEBAR_SPREAD_WIDTH
        {
            get
            {
                if(ResourcePConScreen.workMode)
                {
                    return 24;
                }

                return 0;
             }
        }
        /// <summary>
        /// Folded plus spread width: 12 + 24 = 36 units in work mode, 0 otherwise.
        /// </summary>
        public static int SIDEBAR_EXTENDED_WIDTH
        {
            get
            {
                return SIDEBAR_FOLDED_WIDTH + SIDEBAR_SPREAD_WIDTH;
            }
        }
        public static bool WINDOW_CONTROL_ENABLE { get; set; } = true;


        /// <summary>
        /// A new UnitSize on each read, built from the current content width and cached height.
        /// </summary>
        public static UnitSize DEFAULT_CONTENT_VIEW_UNITSIZE
        {
            get
            {
                return new UnitSize(CONTENT_WIDTH, WINDOW_HEIGHT_WORKSPACE);
            }
        }
        /** ALPHAFUNCTION **/
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.30f, 0.0f), new Vector2(0.15f, 1f));

        /// <summary>
        /// The application id that ContentViewController sends focus-move messages to.
        /// </summary>
        public static string CSFS_APP_ID
        {
            get
            {
                return "com.quavilor.tv.csfs";
            }
        }


        /// <summary>
        /// Same value as ResourcePConScreen.workMode.
        /// </summary>
        public static bool MULTIMODE
        {
            get
            {
                if(ResourcePConScreen.workMode)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
