namespace Tizen.TV.FLUX.Component
{
    public partial class TextTileBase
    {
        /// <summary>Whether the tile plays the default focus motion when it takes the focus (kept).</summary>
        public bool DefaultFocusMotionEnabled { get; set; }
    }
}
