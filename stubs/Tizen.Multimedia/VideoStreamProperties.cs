// Stand-in for the platform's media player types (Tizen.Multimedia): the properties of a player's
// video stream, the control of its video stream (whether it decodes on the alternative, second
// decoder: kept) and how the picture fills the display.
namespace Tizen.Multimedia
{
    public class VideoStreamProperties
    {
        internal VideoStreamProperties(Size size)
        {
            Size = size;
        }

        public Size Size { get; }
    }

    public class VideoStreamControl
    {
        /// <summary>Whether the stream decodes on the alternative decoder (kept).</summary>
        internal bool AlternativeResource { get; private set; }

        public void UseAlternativeResource() => AlternativeResource = true;
    }

    public enum PlayerDisplayMode
    {
        LetterBox,
        OriginalOrFull,
        FullScreen,
        CroppedFull,
        OriginalOrLetterBox,
        Roi,
    }
}
