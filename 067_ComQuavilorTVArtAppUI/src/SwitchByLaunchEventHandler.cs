/*
 * Handles a launch switch: when the event carries a ViewInfo, it builds that view and then leaves
 * full-screen mode.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SwitchByLaunchEventHandler : EventHandlerBase
    {
        internal override void Invoke(UIEventArgs arg)
        {
            ArtLog.E("SwitchByLaunchEventHandler Invoke");
            var data = arg as SwitchByLaunchEventArgs;
            if (data != null)
            {
                var info = data.extraData as ViewInfo;
                // Both casts must succeed; any other event type or extraData ends the call
                // silently.
                if (info != null)
                {
                    ViewControl.Instance.CreateView(info, false);
                    MainControlUtil.UnSetFullScreenMode();
                }
            }
        }
    }
}
