using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollEventArgs
    {
        /// <summary>What the scroll did: its content moved (the items in the area changed), it started or finished.</summary>
        public enum ScrollEventType
        {
            VisibilityChanged,
            ScrollStarted,
            ScrollFinished,
        }

        /// <summary>A scroll step (the plain ScrollEvent) reports the items in the area as changed.</summary>
        public ScrollEventType EventType { get; set; } = ScrollEventType.VisibilityChanged;

        /// <summary>The items that came into / went out of the area (null: not told).</summary>
        public List<View> IncomingItems { get; set; }

        public List<View> OutgoingItems { get; set; }
    }

    /// <summary>What a scroll view reports with its scroll events (the Edenview page plug-in 036 sets them).</summary>
    public class ScrollEventOptions
    {
        public bool EnableVisibilityChangedEvent { get; set; }

        /// <summary>How far (units) beyond the area an item still counts as in it.</summary>
        public UnitOffsets DetectingAreaUnitOffset { get; } = new UnitOffsets();

        public class UnitOffsets
        {
            public int Left { get; set; }
            public int Right { get; set; }
            public int Top { get; set; }
            public int Bottom { get; set; }
        }
    }

    public partial class ScrollView
    {
        public ScrollEventOptions ScrollEventOptions { get; set; } = new ScrollEventOptions();
    }
}
