using System.Collections.Generic;

namespace Tizen.TV.LCC.LCCPlayer.Photo
{
    /// <summary>
    /// The photo downloader the player holds: Init picks the backend for the download mode (D2D:
    /// photos sent from a phone, <see cref="D2DDownloader"/>) and hands every call on to it; the
    /// backend's photo events are raised again as the downloader's own.
    /// </summary>
    public class Downloader
    {
        public enum DownloadMode
        {
            D2D,
        }

        public event PhotoReset EventPhotoReset = null;
        public event PhotoDownloadStart EventPhotoDownloadStart = null;
        public event PhotoDownloadDone EventPhotoDownloadDone = null;
        public event PhotoDownloadCancel EventPhotoDownloadCancel = null;

        private DownloaderBackend backend = null;

        public void Init(DownloadMode mode)
        {
            DeInit();
            backend = new D2DDownloader();
            backend.EventPhotoReset += OnPhotoReset;
            backend.EventPhotoDownloadStart += OnPhotoDownloadStart;
            backend.EventPhotoDownloadDone += OnPhotoDownloadDone;
            backend.EventPhotoDownloadCancel += OnPhotoDownloadCancel;
            backend.Init();
        }

        public void DeInit()
        {
            if (backend == null)
            {
                return;
            }
            backend.DeInit();
            backend.EventPhotoReset -= OnPhotoReset;
            backend.EventPhotoDownloadStart -= OnPhotoDownloadStart;
            backend.EventPhotoDownloadDone -= OnPhotoDownloadDone;
            backend.EventPhotoDownloadCancel -= OnPhotoDownloadCancel;
            backend = null;
        }

        public void Reset() => backend?.Reset();

        public void Update() => backend?.Update();

        public void SetD2DUserData(string userData) => backend?.SetD2DUsetData(userData);

        /// <summary>Fetches a photo the player asks for by its source type's name ("SCloud", "D2D" ...).</summary>
        public bool LazyDownload(string sourceType, string id, string path) => backend?.LazyDownload(ToSourceType(sourceType), id, path) ?? false;

        public bool LazyDownloadCancel(string sourceType, string id, string path) => backend?.LazyDownloadCancel(ToSourceType(sourceType), id, path) ?? false;

        private static DownloadInfo.SourceType ToSourceType(string sourceType)
        {
            return global::System.Enum.TryParse(sourceType, true, out DownloadInfo.SourceType type) ? type : DownloadInfo.SourceType.Unknown;
        }

        private void OnPhotoReset() => EventPhotoReset?.Invoke();

        private void OnPhotoDownloadStart() => EventPhotoDownloadStart?.Invoke();

        private void OnPhotoDownloadDone(List<DownloadInfo> infoList) => EventPhotoDownloadDone?.Invoke(infoList);

        private void OnPhotoDownloadCancel(DownloadCancelInfo info) => EventPhotoDownloadCancel?.Invoke(info);
    }
}
