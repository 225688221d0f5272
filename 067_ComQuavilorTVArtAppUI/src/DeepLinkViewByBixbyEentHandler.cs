/*
 * Handles a Bixby deep-link view event. A screen-settings request relaunches the latest content
 * for screen settings, with Bixby as the requester. Every other view type switches to the
 * requested view and then leaves full-screen mode.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DeepLinkViewByBixbyEentHandler : EventHandlerBase
    {
        internal override void Invoke(UIEventArgs arg)
        {
            ArtLog.E("DeepLinkViewByBixbyEentHandler Invoke");

            DeepLinkViewByBixbyEventArgs dlArg = arg as DeepLinkViewByBixbyEventArgs;
            // Any argument of another event type is ignored.
            if (dlArg is null)
            {
                return;
            }

            if (dlArg.ViewInfo.Type == ViewTypes.ScreenSettings)
            {
                ContentControl.Instance.LaunchLatestContentForScreenSetting(FullScreenRequester.BIXBY);
            }
            else
            {
                ViewControl.Instance.SwitchViewByBixbyDeepLink(dlArg.ViewInfo);
                MainControlUtil.UnSetFullScreenMode();
            }

        }
    }
}
