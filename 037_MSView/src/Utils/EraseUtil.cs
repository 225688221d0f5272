/*
 * Hides, unparents and disposes a view, then nulls the caller's variable; a null input does
 * nothing.
 */
using Tizen.NUI.BaseComponents;

namespace MSView.Utils
{
    class EraseUtil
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
    }
}
