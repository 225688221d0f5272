/*
 * Shared view-plugin constants: cubic Bezier easing curves for animations and image paths for
 * focus and inner-line strokes. The curves are built once as static readonly instances, while the
 * inner-line paths are resolved again on every read; the assembly attribute also exposes internal
 * members to the test assembly.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using ContentsBrowser.Common;

[assembly: InternalsVisibleTo("CBApplication.Test")]
namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    ///  The resources config.
    /// </summary>
    public class VPGUIDef
    {
        ///  The animation effects config.
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1.0f));
        /// <summary>
        /// Each curve takes two Bezier control points; a control-point Y above 1, such as the
        /// elastic curve's 1.796, makes the animation overshoot its target before settling.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.30f, 0), new Vector2(0, 1));
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.21f, 2f), new Vector2(0.54f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.6f), new Vector2(0f, 1.15f));
        public static readonly AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.21f, 1.61f), new Vector2(0.55f, 1.17f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.50f, 0f), new Vector2(0.7f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1f), new Vector2(0.22f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.30f, 0f), new Vector2(0.15f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_OUT = new AlphaFunction(new Vector2(0.15f, 1f), new Vector2(0.35f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_APPEAR_02 = new AlphaFunction(new Vector2(0.32f, 1.35f), new Vector2(0.3f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(new Vector2(0.21f, 1.5f), new Vector2(0.54f, 1f));
        /// <summary>
        /// Looked up once during static initialization, unlike the two properties below.
        /// </summary>
        public static string FOCUSED_RECT_INNERLINE = CBResourceUtil.HomeIconResourceDictionary["i_img_focus_stroke_content.9"];
        /// ContinueWatching
        public static string FOCUSED_INNERLINE => ResourceUtility.GetCommonResourcePath("i_img_c_imagetile_innerline_f.9.webp", ResourceUtility.ResourceSizes.ImageTile);
        /// <summary>
        /// Expression-bodied, so the path is rebuilt through ResourceUtility on each access instead
        /// of being cached.
        /// </summary>
        public static string UNFOCUSED_INNERLINE => ResourceUtility.GetCommonResourcePath("i_img_c_imagetile_innerline_n.9.webp", ResourceUtility.ResourceSizes.ImageTile);
    }
}
