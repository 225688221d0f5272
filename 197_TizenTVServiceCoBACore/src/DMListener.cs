/*
 * Adapts FSDownloadManager completion callbacks to the deprecated IDownloadManagerListener,
 * converting each FSUrl into a DownloadManager.Url before forwarding.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class DMListener : IFSDownloadManagerListener
    {
        internal IDownloadManagerListener listenerDownloadComplete = null;
        internal DMListener(IDownloadManagerListener listener)
        {
            listenerDownloadComplete = listener;
        }

        public void OnDownloadComplete(bool success, FSDownloadManager.FSUrl fsUrl)
        {
            // With a null listener the notification is silently dropped.
            if (listenerDownloadComplete != null)
            {
                listenerDownloadComplete.OnDownloadComplete(success, DownloadManager.ConvertToUrl(fsUrl) );
            }
        }

        public delegate void OnFSDownloadComplete(FSDLResult result, DownloadManager.Url url);

    }
}
