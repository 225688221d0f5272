namespace Tizen.TV.FLUX.Component
{
    /// <summary>Text settings by name: Text.Overflow names the values of TextBox.OverflowOption.</summary>
    public static partial class Text
    {
        public static partial class Overflow
        {
            // Names the voice music player (068) uses.
            public const int Scroll = TextBox.OverflowOptions.Marquee;
            public const int LetterSplitOverLine = TextBox.OverflowOptions.Wrap;
            public const int HideWithEllipsis = TextBox.OverflowOptions.Ellipsis;
            // Names the art app (067) uses.
            public const int EndEllipsis = TextBox.OverflowOptions.Ellipsis;
            public const int FixedEllipsis = TextBox.OverflowOptions.Ellipsis;
        }
    }
}
