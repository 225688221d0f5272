namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        /// <summary>Names of the <see cref="OverflowOption"/> values the voice apps use.</summary>
        public static class OverflowOptionType
        {
            public const int Ellipsis = OverflowOptions.Ellipsis;
            public const int Wrap = OverflowOptions.Wrap;
            public const int Marquee = OverflowOptions.Marquee;
            // The art app's (067) name: scrolls without the gap after the text.
            public const int MarqueeNoLastPadding = OverflowOptions.Marquee;
            // The multi-view plug-in's (037) name: an ellipsis where the text does not fit.
            public const int AutoEllipsis = OverflowOptions.Ellipsis;
        }

        public static class EOverflowOption
        {
            public const int WRAP = OverflowOptions.Wrap;
        }
    }
}
