using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Helpers
{
    /// <summary>Takes a layout off the screen and disposes it, clearing the caller's reference.</summary>
    class DisposeHelper
    {
        /// <summary>
        /// Detaches the layout from its parent, disposes it and clears the caller's reference; a
        /// null reference is left alone, so repeated calls are harmless.
        /// </summary>
        public static void DisposeLayout<T>(ref T layout) where T : View
        {
            using (new CheckDeadlock("DisposeLayout: " + layout?.Name))
            {
                try
                {
                    if (layout == null)
                    {
                        return; // already disposed.
                    }

                    if (layout.GetParent() != null)
                    {
                        layout.GetParent().Remove(layout);
                    }

                    layout.Dispose();
                    layout = null;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>A root layout sits on the window's layer: it is taken off that layer the same way.</summary>
        public static void DisposeRootLayout<T>(ref T rootLayout) where T : View
        {
            DisposeLayout(ref rootLayout);
        }
    }
}
