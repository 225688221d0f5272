// Stand-in for the live TV part of the TV's Hybridcast service: what an app tells it is printed
// (`hybridcast: ...`).
using StubHost;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public interface ILive
    {
        /// <summary>Tells live TV that the preview downloader of appId has finished.</summary>
        void NotifyPreviewDownloaderFinish(string appId);
    }

    internal class LiveAPI : ILive
    {
        public void NotifyPreviewDownloaderFinish(string appId)
        {
            Host.Print("hybridcast", "NotifyPreviewDownloaderFinish " + appId);
        }
    }
}
