namespace Tizen.TV.Service.CoBA.Common
{
    ///!< IDownloadManagerListener is listener of download complete event.
    public interface IFSDownloadManagerListener {
        /// <summary>
        /// Reports only a bool, while IFSGlobalHandler gets an FSDLResult that can also be Equal or
        /// Cancel.
        /// </summary>
        void OnDownloadComplete(bool success, FSDownloadManager.FSUrl url);
    }
}
