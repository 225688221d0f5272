using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension.Internal
{
    /// <summary>
    /// Keeps a window rendering every frame for a while (a list's motions run in its frame
    /// callbacks), then lets it go back to rendering only when something changed.
    /// </summary>
    internal class RenderingBehaviorManager
    {
        private static RenderingBehaviorManager instance;

        public static RenderingBehaviorManager Instance => instance ??= new RenderingBehaviorManager();

        private readonly Dictionary<Window, (Timer timer, long until)> windows = new Dictionary<Window, (Timer, long)>();

        /// <summary>The window of the view renders continuously for at least duration ms from now.</summary>
        public void UpdateRendering(View view, int duration)
        {
            if (view == null || duration <= 0)
            {
                return;
            }
            Window window = Window.Get(view);
            if (window == null)
            {
                return;
            }
            long until = SRatio.Clock.ElapsedMilliseconds + duration;
            if (windows.TryGetValue(window, out var entry))
            {
                if (entry.until >= until)
                {
                    return;
                }
                entry.timer.Stop();
            }
            else
            {
                entry.timer = new Timer((uint)duration);
                var w = window;
                entry.timer.Tick += (s, e) =>
                {
                    windows.Remove(w);
                    w.RenderingBehavior = RenderingBehaviorType.IfRequired;
                    return false;
                };
            }
            entry.until = until;
            entry.timer.Interval = (uint)duration;
            entry.timer.Start();
            windows[window] = entry;
            window.RenderingBehavior = RenderingBehaviorType.Continuously;
        }
    }
}
