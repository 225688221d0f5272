using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// A view that shows a video player's picture (Interop.VideoCanvasView): the player's video
    /// window is placed where the view stands.
    /// </summary>
    public class VideoCanvasView : View
    {
        private Tizen.TV.Multimedia.VideoWindowControl videoWindow;

        /// <summary>Shows the picture of the player whose video window this is.</summary>
        public void SetPlayer(Tizen.TV.Multimedia.VideoWindowControl videoWindowControl)
        {
            videoWindow = videoWindowControl;
        }

        private Tizen.TV.NUI.VideoWindowControl.IVideoWindowControl playerWindow;

        /// <summary>Shows the picture of a player that places its own video window (the IoT camera player): it is placed over the view.</summary>
        public void SetPlayer(Tizen.TV.NUI.VideoWindowControl.IVideoWindowControl videoWindowControl)
        {
            playerWindow = videoWindowControl;
            var position = ScreenPosition;
            playerWindow?.SetDisplayArea((int)position.X, (int)position.Y, (int)SizeWidth, (int)SizeHeight);
        }
    }
}
