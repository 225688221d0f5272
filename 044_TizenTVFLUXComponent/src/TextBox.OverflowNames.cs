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
        }

        public static class EOverflowOption
        {
            public const int WRAP = OverflowOptions.Wrap;
        }
    }
}
