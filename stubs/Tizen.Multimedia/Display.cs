// Stand-in for the platform's media display and stream control (Tizen.Multimedia.Display,
// Rotation, StreamControl): where a player shows its picture, how the picture is turned, and
// whether its audio stream plays; all kept as set. Nothing is shown.
namespace Tizen.Multimedia
{
    public class Display
    {
        public Display(Tizen.NUI.Window window)
        {
            Window = window;
        }

        internal Tizen.NUI.Window Window { get; }
    }

    public enum Rotation
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270,
        // The name the camera launcher (003) uses for no rotation.
        None = Rotate0,
    }

    public class StreamControl
    {
        public AudioStreamControl Audio { get; } = new AudioStreamControl();

        public VideoStreamControl Video { get; } = new VideoStreamControl();
    }

    public class AudioStreamControl
    {
        /// <summary>Whether the audio stream plays (on until deactivated).</summary>
        internal bool IsActive { get; private set; } = true;

        public void Deactivate() => IsActive = false;
    }
}
