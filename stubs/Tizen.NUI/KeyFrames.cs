// Stand-in for the UI toolkit's key frames: values of a property at points of an animation's
// progress (0 to 1). Animation.AnimateBetween plays them, blending between neighbouring frames.
using System;
using System.Collections.Generic;

namespace Tizen.NUI
{
    public class KeyFrames : BaseHandle
    {
        internal readonly List<(float Progress, object Value, AlphaFunction Alpha)> Frames = new List<(float, object, AlphaFunction)>();

        public KeyFrames()
        {
        }

        public void Add(float progress, object value) => Add(progress, value, null);

        public void Add(float progress, object value, AlphaFunction alpha)
        {
            Frames.Add((Math.Clamp(progress, 0f, 1f), value, alpha));
            Frames.Sort((a, b) => a.Progress.CompareTo(b.Progress));
        }

        public uint GetKeyFrameCount() => (uint)Frames.Count;
    }
}
