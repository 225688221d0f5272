/*
 * Static UI constants for the view plugin: cubic-bezier animation curves, tile widths,
 * device-class flags and image resource paths. The chipset and performance flags read system
 * properties once and cache the answer in nullable statics, so later reads stay the same for the
 * life of the process. MID_PERF_MODEL builds on the two chipset flags, so reading it fills their
 * caches as well. Image paths are built again on every access from a fixed package id and file
 * name.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    public class VPGUIDef
    {
        /// <summary>
        /// null means the value has not been read yet; the matching property fills it on first
        /// access.
        /// </summary>
        private static bool? oscars_chipset = null;
        private static bool? su2e_chipset = null;
        private static bool? low_perf_model = null;
        private static bool? mid_perf_model = null;
        

        /// <summary>
        /// Each curve is a cubic bezier given by two control points. A y value above 1, such as
        /// 1.796 here, makes the animation overshoot its target before settling.
        /// </summary>
        public readonly static AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1f));
        public readonly static AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0, 1f));
        public readonly static AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.21f, 2), new Vector2(0.54f, 1));
        public readonly static AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.60f), new Vector2(0, 1.15f));
        public readonly static AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.21f, 1.61f), new Vector2(0.55f, 1.17f));
        public readonly static AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.5f, 0f), new Vector2(0.7f, 1f));
        public readonly static AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1), new Vector2(0.22f, 1));
        public readonly static AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0), new Vector2(0.15f, 1f));
        public readonly static AlphaFunction ALPHAFUNCTION_FLUX_OUT = new AlphaFunction(new Vector2(0.15f, 1f), new Vector2(0.35f, 1f));
        public readonly static AlphaFunction ALPHAFUNCTION_FLUX_APPEAR_02 = new AlphaFunction(new Vector2(0.32f, 1.35f), new Vector2(0.3f, 1f));
        public readonly static AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(new Vector2(0.21f, 1.5f), new Vector2(0.54f, 1));
        public static int DEFAULT_ONNOW_TILE_WIDTH { get => 48; }
        public static int DEFAULT_ONNOW_TILE_WIDTH_PORTRAIT { get => 38; }
        public static bool OSCARS_CHIPSET
        {
            get
            {
                // The first read compares the chipset string. The cached result never changes
                // after that, even if the property does.
                if (!oscars_chipset.HasValue)
                {
                    oscars_chipset = (FSSystemProperty.Chipset == "OSCARS");
                }
                return oscars_chipset.Value;
            }
        }
        public static bool SU2E_CHIPSET
        {
            get
            {
                if (!su2e_chipset.HasValue)
                {
                    su2e_chipset = (FSSystemProperty.Chipset == "KANTSU2E");
                }
                return su2e_chipset.Value;
            }
        }
        public static bool LOW_PERF_MODEL
        {
            get
            {
                if (!low_perf_model.HasValue)
                {
                    // IsLightHome alone decides this flag; it does not depend on the chipset
                    // flags.
                    low_perf_model = FSSystemProperty.IsLightHome;
                }
                return low_perf_model.Value;
            }
        }
        public static bool MID_PERF_MODEL
        { 
            get
            {
                if (!mid_perf_model.HasValue)
                {
                    // Example: on a KANTSU2E chipset this is true without reading IsTizenLite; on
                    // any other chipset besides OSCARS it equals IsTizenLite. LOW and MID are
                    // worked out separately, so both can be true.
                    mid_perf_model = (SU2E_CHIPSET || OSCARS_CHIPSET) || FSSystemProperty.IsTizenLite;
                }
                return mid_perf_model.Value;
            }
        }
        /// <summary>
        /// Unlike the flags, IsTizenLite is read on every access here: it picks .webp on Tizen Lite
        /// and .svg otherwise.
        /// </summary>
        public static string CONTENT_TILE_LOCK { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_app_locked." + (FSSystemProperty.IsTizenLite ? "webp" : "svg")); }
        /// <summary>
        /// Example: num 3 gives noti_i_icon_badge_3.svg. The number is not range-checked, so any
        /// int, including a negative one, produces a file name.
        /// </summary>
        public static string BADGE_NUM(int num) => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "noti_i_icon_badge_" + num.ToString() + ".svg");
        public static string ROUND_STROKE { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "i_img_uiplate_round_stroke_hc.webp"); }
        public static string APP_MASKING_FOCUSED { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "multiview_appicon_masking_eden_preview_f.png"); }
        public static string APP_MASKING_UNFOCUSED { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "multiview_appicon_masking_eden_preview_n.png"); }
        public static string TOPBANNER_BOTTOM_GRADIENT { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_bg_banner_gradient_bottom.webp"); }
        public static string TOPBANNER_RIGHT_GRADIENT { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_bg_banner_gradient_right.9.webp"); }
    }
}
