using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// A FLUX view that shows a video player's picture: the player's video window is placed where
    /// the view stands on the screen (when the player is set and when the view is laid out again).
    /// </summary>
    public class VideoCanvasView : FluxView
    {
        IVideoWindowControl videoWindow;

        /// <summary>Shows the picture of the player whose video window control this is.</summary>
        public void SetPlayer(IVideoWindowControl videoWindowControl)
        {
            videoWindow = videoWindowControl;
            UpdateDisplayArea();
        }

        /// <summary>Places the player's video window over the view.</summary>
        public void UpdateDisplayArea()
        {
            var position = ScreenPosition;
            videoWindow?.SetDisplayArea((int)position.X, (int)position.Y, (int)SizeWidth, (int)SizeHeight);
        }
    }
}
