namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        /// <summary>The smallest margin, in units, the root keeps around its content (kept).</summary>
        public int MarginMinimumSize { get; set; }
    }
}
