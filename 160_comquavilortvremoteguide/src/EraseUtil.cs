using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.remoteguide
{
    public class EraseUtil{
        /// <summary>
        /// Hides, detaches and disposes the view, then clears the caller's reference so that repeat
        /// calls do nothing.
        /// </summary>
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

        /// <summary>
        /// Like DisposeAndErase, with the view's children (and theirs) disposed first. Written for
        /// ContainerViewIndex, which calls it and holds no copy.
        /// </summary>
        public static void DisposeAndEraseRecursively<T>(ref T view) where T : View
        {
            if (view != null)
            {
                foreach (View child in new System.Collections.Generic.List<View>(view.Children))
                {
                    View erased = child;
                    DisposeAndEraseRecursively(ref erased);
                }
                DisposeAndErase(ref view);
            }
        }
    }
}
