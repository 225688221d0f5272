// Stand-in for the TV's display rotator (Tizen.TV.System.DisplayRotator): a screen that turns
// between landscape and portrait. Whether the device has one, and how it stands, come from the
// settings `displayrotator.supported=true` and `displayrotator.orientation=Landscape|Portrait`
// (default: none, Landscape). The screen turns when another app writes `displayrotator.angle`
// (launcher: `setting displayrotator.angle=90`): the rotators raise DataUpdated with that angle,
// status Idle (turned) and the orientation it gives (90 Portrait, 180 LandscapeInverse, 270
// PortraitInverse, else Landscape); then the app's window turns with it (its width and height
// swap, raising Resized) where it stood the other way.
using System;
using StubHost;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorOrientation
    {
        Landscape,
        Portrait,
        LandscapeInverse,
        PortraitInverse,
        LandscapeFlipped = LandscapeInverse,
        PortraitFlipped = PortraitInverse,
        // The name the camera launcher (003) uses.
        PortraitReversed = PortraitInverse,
        // The names by the angle of the panel (the calibration app, 032): 90 stands as landscape.
        Orientation90 = Landscape,
        Orientation270 = LandscapeInverse,
        Orientation0 = Portrait,
        Orientation180 = PortraitInverse,
        // The names the multi-view setup app (102) uses: by the panel's angle as above, and the
        // screen while it turns.
        Rotating90 = Landscape,
        Rotating270 = LandscapeInverse,
        Normal = Portrait,
        Rotating180 = PortraitInverse,
        Rotating = 4,
        // The names the multi-view component (080) uses: no orientation while the panel turns,
        // and the two landscape ends of a turn.
        Invalid = -1,
        RotationLeft = Landscape,
        RotationRight = LandscapeInverse,
        // The names the multi-view plug-in (037) uses.
        Landscape180 = LandscapeInverse,
        Portrait180 = PortraitInverse,
        Unknown = Invalid,
    }

    public enum DisplayRotatorStatus
    {
        Landscape,
        Portrait,
        Idle,
        Stop,
        TurnLeft,
        TurnRight,
        // A rotation under way, held, or done (the voice music player, 068).
        Ongoing,
        Paused,
        Finished,
        // A rotation under way (the camera launcher, 003).
        Rotating,
        // The names the multi-view setup app (102) uses: at rest, and turning one way or the other.
        Normal = Idle,
        Rotated90 = TurnRight,
        Rotated180 = TurnLeft,
        // A turn not yet settled (080; a status below it is an abnormal stop).
        Pending = -1,
        // names the art UI (067) uses
        RotationReady = 0,
        RotationStarted = 1,
        // The names the multi-view plug-in (037) uses. (a turn that cannot start, could start, or failed)
        NotReady = -2,
        Ready = Idle,
        Fail = -3,
    }

    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public DisplayRotatorStatus Status { get; set; }
        public DisplayRotatorOrientation Orientation { get; set; }
        public float Angle { get; set; }
    }

    public class DisplayRotator
    {
        const string AngleKey = "displayrotator.angle";
        DisplayRotatorOrientation? turned;

        public DisplayRotator()
        {
            Vconf.NotifyKeyChanged(AngleKey, OnAngleWritten);
        }

        void OnAngleWritten(IntPtr node, IntPtr userData)
        {
            float.TryParse(Host.Setting(AngleKey, "0"), global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out float angle);
            var orientation = angle == 90f ? DisplayRotatorOrientation.Portrait : angle == 180f ? DisplayRotatorOrientation.LandscapeInverse
                : angle == 270f ? DisplayRotatorOrientation.PortraitInverse : DisplayRotatorOrientation.Landscape;
            turned = orientation;
            DataUpdated?.Invoke(this, new DisplayRotatorDataUpdatedEventArgs { Angle = angle, Status = DisplayRotatorStatus.Idle, Orientation = orientation });
            // The window turns with the screen: its longer side stands the way the screen does.
            var size = Tizen.NUI.Window.Instance.WindowSize;
            bool portrait = orientation == DisplayRotatorOrientation.Portrait || orientation == DisplayRotatorOrientation.PortraitInverse;
            if (portrait == size.Width > size.Height)
            {
                Tizen.NUI.Window.Instance.WindowSize = new Tizen.NUI.Size2D(size.Height, size.Width);
            }
        }

        public static bool IsSupported => Host.Setting("displayrotator.supported", "false") == "true";

        public DisplayRotatorOrientation Orientation
            => turned ?? (Enum.TryParse(Host.Setting("displayrotator.orientation", ""), true, out DisplayRotatorOrientation o) ? o : DisplayRotatorOrientation.Landscape);

        public DisplayRotatorStatus Status
            => Orientation == DisplayRotatorOrientation.Portrait || Orientation == DisplayRotatorOrientation.PortraitInverse ? DisplayRotatorStatus.Portrait : DisplayRotatorStatus.Landscape;

        /// <summary>Raised when the screen turns (displayrotator.angle written from outside).</summary>
        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated;
    }
}
