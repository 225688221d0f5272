// Stand-in for the TV's media player (Tizen.TV.Multimedia.Player): the platform player (see
// stubs/Tizen.Multimedia/Player.cs) with the TV's extensions: its display settings hand out the
// control of the video window the player shows its picture in and keep how the picture is turned;
// the app the player plays for is kept.
namespace Tizen.TV.Multimedia
{
    public class Player : Tizen.Multimedia.Player
    {
        public PlayerDisplaySettings DisplaySettings { get; } = new PlayerDisplaySettings();

        /// <summary>The app the player plays for (kept).</summary>
        public void SetApplicationId(string applicationId) => applicationIdOfPlayer = applicationId;

        string applicationIdOfPlayer;
    }

    public class PlayerDisplaySettings
    {
        readonly VideoWindowControl videoWindowControl = new VideoWindowControl();

        /// <summary>How the picture is turned (kept).</summary>
        public Tizen.Multimedia.Rotation Rotation { get; set; }

        public VideoWindowControl GetVideoWindowControl() => videoWindowControl;

        /// <summary>Whether the picture shows while the player prepares (kept).</summary>
        public bool VisibleAtPreparing { get; private set; }

        public void SetVisibleAtPreparing(bool visible) => VisibleAtPreparing = visible;

        /// <summary>The region of the screen the picture shows in when the mode is Roi (kept).</summary>
        public Tizen.Multimedia.Rectangle Roi { get; private set; }

        public void SetRoi(Tizen.Multimedia.Rectangle roi) => Roi = roi;

        /// <summary>How the picture fills the display (kept).</summary>
        public Tizen.Multimedia.PlayerDisplayMode Mode { get; set; }
    }

    /// <summary>The video window a player shows its picture in (a canvas view takes it).</summary>
    public class VideoWindowControl
    {
    }
}
