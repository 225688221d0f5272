// Stand-in for the TV's display rotator (Tizen.TV.System.DisplayRotator): a screen that turns
// between landscape and portrait. Whether the device has one, and how it stands, come from the
// settings `displayrotator.supported=true` and `displayrotator.orientation=Landscape|Portrait`
// (default: none, Landscape); nothing turns during a run.
using System;
using StubHost;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorOrientation
    {
        Landscape,
        Portrait,
    }

    public enum DisplayRotatorStatus
    {
        Landscape,
        Portrait,
    }

    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public DisplayRotatorStatus Status { get; set; }
        public DisplayRotatorOrientation Orientation { get; set; }
        public float Angle { get; set; }
    }

    public class DisplayRotator
    {
        public static bool IsSupported => Host.Setting("displayrotator.supported", "false") == "true";

        public DisplayRotatorOrientation Orientation
            => Enum.TryParse(Host.Setting("displayrotator.orientation", ""), true, out DisplayRotatorOrientation o) ? o : DisplayRotatorOrientation.Landscape;

        public DisplayRotatorStatus Status
            => Orientation == DisplayRotatorOrientation.Portrait ? DisplayRotatorStatus.Portrait : DisplayRotatorStatus.Landscape;

        /// <summary>Raised when the screen turns (never during a run).</summary>
        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated;
    }
}
