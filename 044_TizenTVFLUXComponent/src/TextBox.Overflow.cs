namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        /// <summary>The values of OverflowOption under the names the IoT dashboard (071) uses.</summary>
        public static class Overflow
        {
            public const int Clip = OverflowOptions.Clip;
            public const int Ellipsis = OverflowOptions.Ellipsis;
            public const int Marquee = OverflowOptions.Marquee;
            // The name the PC-on-screen plug-in (210) uses.
            public const int ELLIPSIS_END = OverflowOptions.Ellipsis;
            // The name the art app (067) uses.
            public const int ELLIPSIS = OverflowOptions.Ellipsis;
            // The name the multi-view plug-in (037) uses: one line that scrolls.
            public const int OverflowSingleLineMarquee = OverflowOptions.Marquee;
            // The name the page plug-ins (130, 036) use: the text scrolls while it has the focus.
            public const int SlideOnFocus = OverflowOptions.Marquee;
        }

        /// <summary>The names the multi-view plug-in (037) uses: None = nothing is done to a long text (clipped).</summary>
        public static class TextOverflowOptions
        {
            public const int None = OverflowOptions.Clip;
        }
    }
}
