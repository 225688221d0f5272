using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// The view plug-ins' and pages' teardown helpers: each takes the object off the screen (or
    /// stops it), disposes of it and clears the caller's reference, so a repeated call does nothing.
    /// </summary>
    public static class EraseUtil
    {
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        public static void DisposeAndErase<T>(ref ReversableView<T> view) where T : View
        {
            if (view != null)
            {
                view.Dispose();
                view = null;
            }
        }

        public static void DisposeAndEraseComponent<T>(ref T component) where T : ComponentBase
        {
            DisposeAndErase(ref component);
        }

        public static void DisposeAndEraseLayout<T>(ref T layout) where T : Layout
        {
            DisposeAndErase(ref layout);
        }

        public static void DisposeAndEraseTimer<T>(ref T timer) where T : Timer
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        public static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            if (animation != null)
            {
                // Cancel stops without applying the end state; Detach releases it from its view.
                animation.Stop(Animation.EndActions.Cancel);
                animation.Detach();
                animation = null;
            }
        }

        public static void DisposeAndEraseAni<T>(ref T animation) where T : Animation
        {
            if (animation != null)
            {
                animation.Stop(Animation.EndActions.Cancel);
                animation.Clear();
                animation.Dispose();
                animation = null;
            }
        }
    }
}
