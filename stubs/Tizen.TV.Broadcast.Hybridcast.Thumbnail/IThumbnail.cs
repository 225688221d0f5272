// Stand-in for the TV's Hybridcast thumbnail downloader: the local file of a downloaded image.
// Nothing is downloaded here: the status is NONE and the path empty.
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Thumbnail
{
    public interface IThumbnail
    {
        DownloadStatus GetDownloadedItem(string url, out string localPath);

        /// <summary>Asks for a file to be downloaded: nothing is fetched here, the request stays pending.</summary>
        DownloadStatus RequestDownloadItem(string url, DownloadLocation location, out int id, out string localPath);

        /// <summary>The file of a finished download by its request id (none here).</summary>
        DownloadStatus GetDownloadedItem(int id, out string localPath);
    }

    internal class ThumbnailAPI : IThumbnail
    {
        public DownloadStatus GetDownloadedItem(string url, out string localPath)
        {
            localPath = "";
            return DownloadStatus.DOWNLOAD_STATUS_NONE;
        }

        int lastId;

        public DownloadStatus RequestDownloadItem(string url, DownloadLocation location, out int id, out string localPath)
        {
            id = ++lastId;
            localPath = "";
            return DownloadStatus.DOWNLOAD_STATUS_DOWNLOADING;
        }

        public DownloadStatus GetDownloadedItem(int id, out string localPath)
        {
            localPath = "";
            return DownloadStatus.DOWNLOAD_STATUS_NONE;
        }
    }
}
