namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        /// <summary>The font weight as a number (400 regular, 500 medium ...) (kept).</summary>
        public float Weight { get; set; }
    }
}
