using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.Utils
{
    /// <summary>
    /// Takes a view off the screen for good: hides, detaches and disposes it and clears the
    /// caller's reference. A null reference is left as it is, so repeated calls are harmless.
    /// </summary>
    internal class EraseUtil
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
