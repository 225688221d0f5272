namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class TileView
    {
        /// <summary>Whether the high-contrast outline is drawn around the focused tile (kept).</summary>
        public bool HighContrastStrokeEnabled { get; set; } = true;

        /// <summary>Whether the tile plays the default focus / select motion (kept; no motion is drawn).</summary>
        public bool DefaultFocusMotionEnabled { get; set; } = true;

        public bool DefaultSelectMotionEnabled { get; set; } = true;
    }
}
