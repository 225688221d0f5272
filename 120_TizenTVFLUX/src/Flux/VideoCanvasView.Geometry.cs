namespace Tizen.TV.FLUX
{
    public partial class VideoCanvasView
    {
        /// <summary>The video window does not follow the view's geometry by itself (kept: nothing is placed).</summary>
        public bool DisableAutoUpdateVideoGeometry { get; set; }

        /// <summary>The player's window is updated asynchronously (kept).</summary>
        public bool AsynchronousPlayerUpdate { get; set; }
    }
}
