/*
 * Detaches a NUI view from its parent, disposes it and clears the caller's variable through ref,
 * so a second call on the same variable returns early. Exceptions are logged and not rethrown, and
 * the whole step runs inside a CheckDeadlock scope.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Helpers
{
    class DisposeHelper
    {
        public static void DisposeView<T>(ref T view) where T : View
        {
            using (new CheckDeadlock("DisposeLayout: " + view?.Name))
            {
                try
                {
                    if (view == null)
                    {
                        return; // already disposed.
                    }

                    // Removing from the parent first means the disposed view is no longer held in
                    // the parent's children.
                    if (view.GetParent() != null)
                    {
                        view.GetParent().Remove(view);
                    }

                    view.Dispose();
                    // This writes through ref, so the caller's field becomes null.
                    view = null;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }
    }
}
