namespace Tizen.TV.Service.ViewPlugin
{
    public partial class ViewPluginBase
    {
        /// <summary>How the home draws a plug-in tile's focus (the plug-ins pick one in Create; nested:
        /// the plug-ins name it ViewPluginBase.FocusLineEffect).</summary>
        public enum FocusLineEffect
        {
            None = 0,
            Line,
            Inside,
            Bound,
            Forced,
            Alpha,
            UpperRight,
            Filled,
            UnderLine,
            Wrap,
            VisibleAlways,
            TranslucentCurve,
            PixelLine,
            // The other names the plug-ins use.
            NONE = None,
            FOCUS_NONE = None,
            DISABLE = None,
            FOCUS_LINE = Line,
            PIXEL_LINE = PixelLine,
            TRANSLUCENT_CURVE = TranslucentCurve,
        }
    }
}
