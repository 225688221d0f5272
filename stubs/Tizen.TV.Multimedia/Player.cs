// Stand-in for the TV's media player (Tizen.TV.Multimedia.Player): the platform player (see
// stubs/Tizen.Multimedia/Player.cs) with the TV's extensions: its display settings hand out the
// control of the video window the player shows its picture in.
namespace Tizen.TV.Multimedia
{
    public class Player : Tizen.Multimedia.Player
    {
        public PlayerDisplaySettings DisplaySettings { get; } = new PlayerDisplaySettings();
    }

    public class PlayerDisplaySettings
    {
        readonly VideoWindowControl videoWindowControl = new VideoWindowControl();

        public VideoWindowControl GetVideoWindowControl() => videoWindowControl;
    }

    /// <summary>The video window a player shows its picture in (a canvas view takes it).</summary>
    public class VideoWindowControl
    {
    }
}
