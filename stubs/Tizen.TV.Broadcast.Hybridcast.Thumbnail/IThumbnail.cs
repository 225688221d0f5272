// Stand-in for the TV's Hybridcast thumbnail downloader: the local file of a downloaded image.
// Nothing is downloaded here: the status is NONE and the path empty.
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Thumbnail
{
    public interface IThumbnail
    {
        DownloadStatus GetDownloadedItem(string url, out string localPath);
    }

    internal class ThumbnailAPI : IThumbnail
    {
        public DownloadStatus GetDownloadedItem(string url, out string localPath)
        {
            localPath = "";
            return DownloadStatus.DOWNLOAD_STATUS_NONE;
        }
    }
}
