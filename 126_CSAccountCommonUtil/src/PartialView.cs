/*
 * Subscribes a view's OnAutoHideView handler to the window focus-lost event and unsubscribes it
 * again, ignoring a null view.
 */
using CSAccount.Common_Util;

namespace CSAccount.Common_Util
{
    public class PartialView
    {
        public static void AddFocusLostEvent(IPartialView view)
        {
            if (view != null)
            {
                EventMediator.On(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_LOST, view.OnAutoHideView);
            }
        }

        public static void RemoveFocusLostEvent(IPartialView view)
        {
            if (view != null)
            {
                // Delegates are matched by target and method, so pass the same view instance that
                // was added.
                EventMediator.Remove(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_LOST, view.OnAutoHideView);
            }
        }
    }
}
