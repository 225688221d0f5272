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
    }
}
