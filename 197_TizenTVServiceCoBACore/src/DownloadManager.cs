using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Download Manager
    /// </summary>
    /// <remarks>
    ///   DownloadManager is deprecated, please use <see cref="FSDownloadManager"/> 
    /// </remarks>
    /// <since_tizen> 3 </since_tizen>
    [global::System.Obsolete("DownloadManager is deprecated, please use FSDownloadManager(Tizen.TV.Service.CoBA.Common) instead.")]
    public sealed class DownloadManager
    {
        /// <summary>
        /// Information for Download operation (URL, file name, path etc)
        /// </summary>
        /// <remarks>
        ///   Url is deprecated, please use <see cref="FSDownloadManager.FSUrl"/>
        ///   This class will be deleted in the next release.
        /// </remarks>
        /// <since_tizen> 3 </since_tizen>
        public class Url
        {
            /// <summary>
            /// UID of the application
            /// </summary>
            /// <remarks>
            ///   packageName is not used.
            /// </remarks>
            /// <since_tizen> 3 </since_tizen>
            public string packageName;

            /// <summary>
            /// Key to identify the file to be downloaded.
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public string key;

            /// <summary>
            /// URL of the file to download.
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public string srcUrl;

            /// <summary>
            /// Reserved for internal use.
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public string magicKey = "";

            /// <summary>
            /// Deprecated
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public string filepath = FSDownloadManagerST.IMAGE_PATH;

            /// <summary>
            /// Deprecated
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public string filename = null;

            /// <summary>
            /// Full path to the file downloaded.
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public string fullfilename = "";

            /// <summary>
            /// Size of the file to be downloaded.
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public long filesize = 0;

            /// <summary>
            /// Deprecated
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public bool checksize = true;

            /// <summary>
            /// Progress callback for the file download operation.
            /// </summary>
            /// <since_tizen> 3 </since_tizen>
            public DownloadManager.ProgressCallback callback = null;
            /// <summary>
            /// A zero value is copied unchanged into FSUrl.maxFileSize by ConvertToFSUrl.
            /// </summary>
            public int maxSize = 0;

            /// <summary>
            /// Creates a new instance of the Url class 
            /// </summary>
            /// <remarks>
            ///   The packageName parameter is not used.
            /// </remarks>
            /// <param name="packageName">UID of the application. Currently not used.</param>
            /// <param name="key">Key to identify the file to be downloaded.</param>
            /// <param name="url">URL to download the file or image from</param>
            /// <param name="filename">Name of the file to download</param>
            /// <param name="filepath">Path where the file has to be stored</param>   
            /// <since_tizen> 3 </since_tizen>
            public Url(string packageName, string key, string url, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                // Null arguments keep the field defaults, which are IMAGE_PATH for filepath and
                // null for filename.
                if (filepath != null) this.filepath = filepath;
                if (filename != null) this.filename = filename;
            }

            /// <summary>
            /// Creates a new instance of the Url class 
            /// </summary>
            /// <remarks>
            ///   The packageName parameter is not used.
            /// </remarks>
            /// <param name="packageName">UID of the application. Currently not used.</param>
            /// <param name="key">Key to identify the file to be downloaded.</param>
            /// <param name="url">URL to download the file or image from</param>
            /// <param name="callback">progress callback while the download is in progress</param>
            /// <param name="filename">Name of the file to download</param>
            /// <param name="filepath">Path where the file has to be stored</param>   
            /// <since_tizen> 3 </since_tizen>
            public Url(string packageName, string key, string url, DownloadManager.ProgressCallback callback,
                string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                if (filepath != null) this.filepath = filepath;
                if (filename != null) this.filename = filename;
                // A null callback leaves the field null, so ConvertToFSUrl attaches no progress
                // callback.
                if (callback != null) this.callback = callback;
            }

            /// <summary>
            /// Creates a new instance of the Url class 
            /// </summary>
            /// <remarks>
            ///   The packageName parameter is not used.
            /// </remarks>
            /// <param name="packageName">UID of the application. Currently not used.</param>
            /// <param name="key">Key to identify the file to be downloaded.</param>
            /// <param name="url">URL to download the file or image from</param>
            /// <param name="maxSize">Maximum permissible size for the file to be downloaded.</param>
            /// <param name="callback">progress callback while the download is in progress</param>
            /// <param name="filename">Name of the file to download</param>
            /// <param name="filepath">Path where the file has to be stored</param>   
            /// <since_tizen> 3 </since_tizen>
            public Url(string packageName, string key, string url, int maxSize,
                DownloadManager.ProgressCallback callback = null, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                // This is stored as given with no range check.
                this.maxSize = maxSize;
                if (filepath != null) this.filepath = filepath;
                if (filename != null) this.filename = filename;
                if (callback != null) this.callback = callback;
            }
        }

        //Callback for the progress of the download operation. 
        public delegate void ProgressCallback(long totalSize, long currentSize);

        /// <summary>
        /// This is static and shared by all instances. Each constructor call replaces it, so every
        /// DownloadManager forwards to the most recently created FSDownloadManager.
        /// </summary>
        private static FSDownloadManager dm = null;
        private static object autolock = new object();

        /// <summary>
        /// Copies the fields FSDownloadManager needs. magicKey, filepath and checksize are not
        /// carried over, so their values have no effect on the download.
        /// </summary>
        internal static FSDownloadManager.FSUrl ConvertToFSUrl(DownloadManager.Url url)
        {
            FSDownloadManager.FSUrl fsUrl = new FSDownloadManager.FSUrl(url.packageName, url.key, url.srcUrl);
            fsUrl.filename = url.filename;
            fsUrl.fullfilename = url.fullfilename;
            fsUrl.filesize = url.filesize;
            fsUrl.maxFileSize = url.maxSize;
            if (url.callback != null)
            {
                // Wraps the legacy delegate so progress reports reach the caller's callback with
                // the same totalSize and currentSize arguments.
                fsUrl.callback = new FSDownloadManager.FSProgressCallback(url.callback.Invoke);
            }
            return fsUrl;
        }

        /// <summary>
        /// Builds a legacy Url for listener callbacks. The callback, filepath and magicKey are not
        /// copied back, so the listener sees the default filepath and a null callback.
        /// </summary>
        internal static DownloadManager.Url ConvertToUrl(FSDownloadManager.FSUrl fsUrl)
        {
            DownloadManager.Url url = new DownloadManager.Url(fsUrl.packageName, fsUrl.key, fsUrl.srcUrl, null, null);
            url.filename = fsUrl.filename;
            url.fullfilename = fsUrl.fullfilename;
            url.filesize = fsUrl.filesize;
            url.maxSize = fsUrl.maxFileSize;
            return url;
        }

        /// <summary>
        /// DownloadManager constructor
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public DownloadManager()
        {
            // This reassigns the shared static field, not a per-instance one.
            dm = new FSDownloadManager();
        }

        /// <summary>
        /// Destructor for the DownloadManager
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        ~DownloadManager()
        {
        }

        /// <summary>                                 
        /// Set the environment for Download Manager
        /// </summary>
        /// <remarks>
        /// The indexPath parameter is not used.
        /// </remarks>
        /// <param name="indexPath">path for the index file. not used.</param>
        /// <param name="downloadPath">path to store the downloaded file</param>
        /// <param name="downloadableMax">maximum number to keep the downloaded files in each <paramref>downloadPath</paramref></param>
        /// <since_tizen> 3 </since_tizen>
        public static void Initialize(string indexPath, string downloadPath,
            int downloadableMax = 50, int maxSize = 31457280, int maxFileSize = 368640)
        {
            // The defaults are passed through as they are: 31457280 is 30 MB (30 × 1024 × 1024)
            // and 368640 is 360 KB (360 × 1024).
            FSDownloadManager.Initialize(indexPath, downloadPath, downloadableMax, maxSize, maxFileSize);
        }

        /// <summary>                                 
        /// Get local file path for file.
        /// </summary>
        /// <param name="file">file name to get</param>
        /// <param name="requestNotify">if not exist the file, download it.</param>
        /// <returns>Path for file if exist else empty string("")</returns>
        /// <since_tizen> 3 </since_tizen>
        public string GetPath(string file, bool requestNotify)
        {
            // This throws a NullReferenceException if no DownloadManager has been constructed yet,
            // because dm starts null.
            return dm.GetPath(file, requestNotify);
        }

        /// <summary>
        /// Request to download image file.
        /// </summary>
        /// <param name="url">DownloadManager.Url describes the file to download and path to save.</param>
        /// <param name="listener">file download result</param>
        /// <param name="autofilename">if exist or not available use this alternative local file</param>
        /// <returns>False, if exit same key or error. else True</returns>
        /// <since_tizen> 3 </since_tizen>
        public bool RequestDownloadImage(DownloadManager.Url url, IDownloadManagerListener listener, string autofilename = null)
        {
            // A fresh DMListener is created for each request, and it converts the result back to a
            // legacy Url before calling the listener.
            return dm.RequestDownloadImage(ConvertToFSUrl(url), new DMListener(listener), autofilename);
        }

        /// <summary>
        /// Deprecated
        /// </summary>
        /// <param name="srcUrl"></param>
        /// <returns></returns>
        /// <since_tizen> 3 </since_tizen>
        public bool IncReferenceCount(string srcUrl)
        {
            // This always returns true and does not track any reference count.
            return true;
        }

        /// <summary>
        /// Deprecated
        /// </summary>
        /// <param name="srcUrl"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        /// <since_tizen> 3 </since_tizen>
        public bool DecReferenceCount(string srcUrl, bool cache = false)
        {
            // This always returns true, and cache is ignored.
            return true;
        }
    }
}
