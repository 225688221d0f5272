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
        }
    }
}
