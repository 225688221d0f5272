// Stand-in for the UI toolkit's tap gesture detector (Tizen.NUI.TapGestureDetector): it keeps the
// views it watches; the launcher sends no touches, so no tap is ever detected.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class TapGestureDetector : BaseHandle
    {
        readonly List<View> attached = new List<View>();

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }

            public TapGesture TapGesture { get; set; } = new TapGesture();
        }

        /// <summary>A tap on a watched view (never raised: no touches).</summary>
        public event EventHandler<DetectedEventArgs> Detected;

        public void Detach(View view)
        {
            attached.Remove(view);
        }

        public void Attach(View view)
        {
            if (view != null && !attached.Contains(view))
            {
                attached.Add(view);
            }
        }

        public void DetachAll()
        {
            attached.Clear();
        }

        /// <summary>How many taps in a row make one gesture (kept).</summary>
        public uint MaximumTapsRequired { get; private set; } = 1;

        public void SetMaximumTapsRequired(uint taps)
        {
            MaximumTapsRequired = taps;
        }
    }
}
