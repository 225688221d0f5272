/*
 * Base type for handlers that start the main control from a deep link.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal abstract class LaunchDeeplinkHandlerBase
    {
        public abstract void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info);
    }
}
