namespace Tizen.TV.FLUX
{
    /// <summary>
    /// A FLUX view (unit size and position) that shows a video player's picture: the player's
    /// video window is placed where the view stands (drawn by the platform, not here).
    /// </summary>
    public partial class VideoCanvasView : FluxView
    {
        /// <summary>The video window of the player shown; null when none is.</summary>
        public Tizen.TV.Multimedia.VideoWindowControl VideoWindow { get; private set; }

        public void SetPlayer(Tizen.TV.Multimedia.VideoWindowControl videoWindowControl)
        {
            VideoWindow = videoWindowControl;
        }
    }
}
