// Stand-in for the window's frame side: visibility changes (VisibilityChanged), the rendering
// behaviour (IfRequired / Continuously) and the frame-update callbacks, which the main loop calls
// every 16 ms while the window renders continuously (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using StubHost;

namespace Tizen.NUI
{
    public enum RenderingBehaviorType
    {
        IfRequired,
        Continuously,
    }

    public partial class Window
    {
        public class VisibilityChangedEventArgs : EventArgs
        {
            public bool Visibility { get; set; }
        }

        public event EventHandler<VisibilityChangedEventArgs> VisibilityChanged;

        readonly List<FrameUpdateCallbackInterface> frameCallbacks = new List<FrameUpdateCallbackInterface>();
        readonly Stopwatch frameClock = Stopwatch.StartNew();
        RenderingBehaviorType renderingBehavior = RenderingBehaviorType.IfRequired;
        long frameTimer = -1;
        long lastFrameMs;

        public void SetVisible(bool visibility)
        {
            bool changed = visible != visibility;
            visible = visibility;
            if (changed)
            {
                VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs { Visibility = visibility });
            }
        }

        public RenderingBehaviorType RenderingBehavior
        {
            get => renderingBehavior;
            set
            {
                renderingBehavior = value;
                ScheduleFrame();
            }
        }

        public void AddFrameUpdateCallback(FrameUpdateCallbackInterface frameUpdateCallback)
        {
            if (frameUpdateCallback != null && !frameCallbacks.Contains(frameUpdateCallback))
            {
                frameCallbacks.Add(frameUpdateCallback);
                frameUpdateCallback.window = this;
                // a callback added runs at least once
                RequestFrame();
            }
        }

        public void RemoveFrameUpdateCallback(FrameUpdateCallbackInterface frameUpdateCallback)
        {
            if (frameUpdateCallback != null && frameCallbacks.Remove(frameUpdateCallback))
            {
                frameUpdateCallback.window = null;
            }
        }

        /// <summary>One frame soon, whatever the rendering behaviour.</summary>
        internal void RequestFrame()
        {
            if (frameTimer < 0)
            {
                frameTimer = Host.Loop.PostDelayed(16, Frame);
            }
        }

        void ScheduleFrame()
        {
            if (renderingBehavior == RenderingBehaviorType.Continuously && frameCallbacks.Count > 0)
            {
                RequestFrame();
            }
        }

        /// <summary>
        /// In this stub, callbacks run on the main loop: one pass comes about 16 ms after a
        /// request, and passes repeat only while rendering is Continuously. In the toolkit, they
        /// run on its update thread on each frame.
        /// </summary>
        void Frame()
        {
            frameTimer = -1;
            long now = frameClock.ElapsedMilliseconds;
            float elapsed = (now - lastFrameMs) / 1000f;
            lastFrameMs = now;
            foreach (var callback in frameCallbacks.ToArray())
            {
                if (frameCallbacks.Contains(callback))
                {
                    callback.OnUpdate(elapsed);
                }
            }
            ScheduleFrame();
        }
    }
}
