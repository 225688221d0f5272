using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.AmbientFTE.Common
{
    partial class AmbientFTEUtil
    {
        /// <summary>
        /// Takes the view off its parent, disposes it and clears the caller's reference; a null
        /// reference is left as it is.
        /// </summary>
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view == null)
            {
                return;
            }
            view.Unparent();
            view.Dispose();
            view = null;
        }

        /// <summary>
        /// Stops the animation, disposes it and clears the caller's reference; a null reference is
        /// left as it is.
        /// </summary>
        public static void DisposeAnimation<T>(ref T animation) where T : Animation
        {
            if (animation == null)
            {
                return;
            }
            animation.Stop();
            animation.Dispose();
            animation = null;
        }
    }
}
