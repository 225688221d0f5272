namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// An image tile made from a preset name ("C_ImageTileBasic_01" ...): the tile the apps derive
    /// their own tiles from, with the main image (element "MainImage") of ImageTileBasic.
    /// </summary>
    public partial class ImageTileBase : ImageTileBasic
    {
        public ImageTileBase(string preset) : base(preset)
        {
        }

        /// <summary>The small icons of the tile's info tray (kept; not drawn).</summary>
        public global::System.Collections.Generic.List<string> InfoTrayResourceURLList { get; set; }
    }
}
