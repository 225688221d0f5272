namespace Tizen.TV.FLUX.Component
{
    public partial class VirtualScreenComponent
    {
        /// <summary>Whether the screen shows the still picture of its last app instead of the app itself (kept).</summary>
        public bool ThumbnailVisible { get; set; }

        /// <summary>Whether the app has the screen's geometry updated by hand (kept).</summary>
        public bool ManualScreenGeometryUpdate { get; set; }
    }
}
