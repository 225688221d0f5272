/*
 * Declares the shared lifestyle types: the video play mode, a three-step image download status, a
 * listener for image download and removal, and icon kinds.
 */
namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal enum VideoPlayType
    {
        HW_CANVAS,
        SW_VIDEOIMAGE
    }

    public enum LifestyleDownloadStatus
    {
        NotDownloaded,
        Downloading,
        Downloaded
    }

    public interface IImageStateListener
    {
        /// <summary>
        /// Carries the download result, the source URI and the local file path.
        /// </summary>
        void OnImageDownload(bool success, string uri, string localPath);
        void OnImageRemoved(string uri);
    }

    internal enum LifeStyleIconTypes
    {
        None = 0,
        BannerIcon = 1,
        ThumbsIcon = 2,
    }
}
