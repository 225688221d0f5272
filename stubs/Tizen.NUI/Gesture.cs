// Stand-in for the UI toolkit's gestures (Tizen.NUI.Gesture, PanGesture, TapGesture,
// LongPressGesture) and the long-press detector: what a detected gesture carries. The launcher
// sends no touches, so no gesture is ever detected during a run.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Gesture : BaseHandle
    {
        public enum StateType
        {
            Clear,
            Started,
            Continuing,
            Finished,
            Cancelled,
            Possible,
        }

        public StateType State { get; set; } = StateType.Clear;

        /// <summary>What made the gesture: a touch (None) or a mouse button.</summary>
        public enum SourceType
        {
            None,
            Primary,
            Secondary,
            Tertiary,
        }

        public SourceType Source { get; set; } = SourceType.None;

        /// <summary>The device the gesture came from.</summary>
        public enum SourceDataType
        {
            None,
            Mouse,
            Touch,
            IR,
            TouchPad,
            Screen,
        }

        public SourceDataType SourceData { get; set; } = SourceDataType.None;
    }

    public class PanGesture : Gesture
    {
        public Vector2 Displacement { get; set; } = new Vector2(0, 0);
        public Vector2 Velocity { get; set; } = new Vector2(0, 0);
        public Vector2 Position { get; set; } = new Vector2(0, 0);
        public Vector2 ScreenDisplacement { get; set; } = new Vector2(0, 0);
        public Vector2 ScreenVelocity { get; set; } = new Vector2(0, 0);
    }

    public class TapGesture : Gesture
    {
        public uint NumberOfTaps { get; set; } = 1;
    }

    public class LongPressGesture : Gesture
    {
        public uint NumberOfTouches { get; set; } = 1;
    }

    public class LongPressGestureDetector : BaseHandle
    {
        readonly List<View> attached = new List<View>();

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }

            public LongPressGesture LongPressGesture { get; set; } = new LongPressGesture();
        }

        public event EventHandler<DetectedEventArgs> Detected;

        public void Attach(View view)
        {
            if (view != null && !attached.Contains(view))
            {
                attached.Add(view);
            }
        }

        public void Detach(View view)
        {
            attached.Remove(view);
        }
    }
}
