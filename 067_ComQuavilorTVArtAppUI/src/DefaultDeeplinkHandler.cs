/*
 * Fallback deep-link handler that opens the browser with the entrance info when the main control
 * supports its landing type, and otherwise only logs the unsupported entrance type.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DefaultDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("DefaultDeeplinkHandler");

            if (mainControl.IsSupportLandingType(info))
            {
                mainControl.StartWithLaunchBrowser(info);
            }
            else
            {
                ArtLog.E(string.Format("not support type{0}", info.EntType));
            }
        }
    }
}
