// Stand-in for the UI toolkit's pan gesture detector (Tizen.NUI.PanGestureDetector): it keeps the
// views it is attached to and the directions it listens for. No touch input comes during a run,
// so Detected is never raised.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class PanGestureDetector : BaseHandle
    {
        readonly List<View> attached = new List<View>();
        readonly List<Radian> directions = new List<Radian>();

        public static Radian DirectionLeft { get; } = new Radian(-(float)Math.PI);
        public static Radian DirectionRight { get; } = new Radian(0);
        public static Radian DirectionUp { get; } = new Radian(-0.5f * (float)Math.PI);
        public static Radian DirectionDown { get; } = new Radian(0.5f * (float)Math.PI);
        public static Radian DirectionHorizontal { get; } = new Radian(-(float)Math.PI);
        public static Radian DirectionVertical { get; } = new Radian(-0.5f * (float)Math.PI);

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }

            public PanGesture PanGesture { get; set; } = new PanGesture();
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

        public void AddDirection(Radian direction)
        {
            directions.Add(direction);
        }

        public uint GetAttachedViewCount() => (uint)attached.Count;
    }
}
