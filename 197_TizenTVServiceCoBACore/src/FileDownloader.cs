using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// File Downloader
    /// </summary>
    /// <remarks>
    ///   FileDownloader is deprecated, please use <see cref="FSFileDownloader"/> 
    /// </remarks>
    /// <since_tizen> 3 </since_tizen>
    [global::System.Obsolete("FileDownloader is deprecated, please use FSFileDownloader(Tizen.TV.Service.CoBA.Common) instead.")]
    public sealed class FileDownloader
    {
        /// <summary>
        /// Subclasses FSResult so an instance can be handed directly to FSFileDownloader.
        /// </summary>
        public class Result : FSFileDownloader.FSResult
        {
            public enum Ret
            {
                Unkonwn = 0,
                DownloadComplete = 1,
                DownloadFail = 2,
                EqualFile = 3
            };

            /// <summary>
            /// The base implementation does nothing, and the Ret values are not produced by the
            /// code here.
            /// </summary>
            public virtual void OnResult(Ret result, DownloadManager.Url url){ }
        }

        /// <summary>
        /// Maximum permissible file size while downloading. (Default 360KB)
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public int MaxFileSize { get; set; }

        FSFileDownloader downloader = null;
        /// <summary>
        /// Creates a new instance of the FileDownloader.
        /// </summary>
        /// <param name="max">Maximum permissible file size while downloading</param>
        /// <since_tizen> 3 </since_tizen>
        public FileDownloader(int max = 368640)
        {
            // The privilege check runs before the downloader is created in both constructors.
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("Max file size : %d1", max);
            // Later changes to MaxFileSize do not reach the downloader, because it receives the
            // value only at construction.
            MaxFileSize = max;
            downloader = new FSFileDownloader(MaxFileSize);
        }

        /// <summary>
        /// Creates a new instance of the FileDownloader.
        /// Maximum permissible file size is set 360KB.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public FileDownloader()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // 368640 bytes is 360 KB (360 × 1024), which matches the default of the other
            // constructor.
            MaxFileSize = 368640;
            downloader = new FSFileDownloader(MaxFileSize);
        }

        /// <summary>
        /// Downloads the given file from a predefined server location as a background activity
        /// </summary>
        /// <param name="url">Download.Url describes the file to download and path to save.</param>
        /// <param name="handler">Reference of the listener to receive result</param>
        /// <since_tizen> 3 </since_tizen>
        public void DownloadInBackground(DownloadManager.Url url, FileDownloader.Result handler)
        {
            // The handler is passed straight through, so results arrive through FSResult's
            // interface, not through Result.OnResult.
            downloader.DownloadInBackground(DownloadManager.ConvertToFSUrl(url), handler);
        }
    }
}
