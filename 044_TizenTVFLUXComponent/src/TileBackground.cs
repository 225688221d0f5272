namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A full-screen background image under a <see cref="RootLayout"/>: the root keeps it behind its
    /// children at its own size and does not lay it out with them.
    /// </summary>
    public partial class TileBackground : ImageBox
    {
        public TileBackground(string resourceUrl)
        {
            Name = "TileBackground";
            ResourceUrl = resourceUrl;
        }
    }
}
