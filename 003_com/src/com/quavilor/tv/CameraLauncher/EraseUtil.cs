/*
 * Two helpers that tear down an animation or a view and then set the caller's variable to null
 * through ref, so a repeated call does nothing; animations are stopped and cleared, and views
 * hidden and unparented, before Dispose.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.CameraLauncher
{
    public class EraseUtil
    {
        public static void DisposeAndEraseAni<T>(ref T animation) where T : FluxAnimation
        {
            if (animation != null)
            {
                animation.Stop();
                animation.Clear();
                animation.Dispose();
                animation = default;
            }
        }

        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = default;
            }
        }
    }
}
