/*
 * Exposes a shared download manager through reference-counted instances. Every FSDownloadManager
 * shares one static FSDownloadManagerST, and the instance methods forward to it. The first
 * instance creates the shared object, later ones restart it, and the finalizer of the last one
 * finishes and drops it. The static Initialize overloads all funnel into the FSInit version, which
 * stores settings and re-initializes a live shared object. singletonLock serializes construction,
 * finalization and initialization.
 */
using System.Collections.Generic;


namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class FSDownloadManager
    {
        public FSDownloadManager() {
            lock (singletonLock) {
                // The privilege check runs only when the shared object is created, and later
                // instances call Start on the existing one.
                if (referenceCount == 0) {
                    FSPrivilegeUtil.PrivilegeChecker();
                    singleton = new FSDownloadManagerST();
                } else {
                    singleton.Start();
                }
                referenceCount++;
            }
        }
        /// <summary>
        /// Runs on the garbage collector's finalizer thread at an unpredictable time, so the count
        /// and the shared object outlive the last reachable instance until it is finalized.
        /// </summary>
        ~FSDownloadManager() {
            lock (singletonLock) {
                referenceCount--;
                if (referenceCount == 0) {
                    // Finish runs while singletonLock is held, and the shared object is dropped
                    // only after it returns.
                    Finish();
                    singleton = null;
                }
            }
        }

        #region Image Download

        // If MaxSize Or MaxFileSize is -1, Use Initialize parameter
        // -> maxSize = USEINITSIZE
        // -> maxFileSize = USEINITSIZE

        // -- URL Class ( maxFileSize )

        public static void Initialize(FSInit data) {
            FSPrivilegeUtil.PrivilegeChecker();
            lock (singletonLock) {
                FSDownloadManagerST.SetInitValue(data);
                // Settings are stored even when no instance exists; a live shared object is
                // re-initialized with them instead of being recreated.
                singleton?.Init();                
            }            
        }

        public static readonly int UNLIMITED = 0;
        private static readonly int USEINITSIZE = -1;
        private static FSDownloadManagerST singleton = null;
        private static int referenceCount = 0;

        // Singleton Mutex Lock for thread-safety
        private static readonly object singletonLock = new object();

        public enum Priority{
            Low,
            High
        }
        public class FSInit {
            public string IndexPath = null;
            public string ImagePath = null;
            public int DownloadableMax = 16;
            public int MaxSize = 10485760;
            public int MaxFileSize = 368640;
            public bool UpdateCheck = true;
            public bool CheckValidation = false;
            public bool UseEnhance = false;
            public Dictionary<string,int> CategoryList = null;

            public int PreserveSize = 0;
        }

        public class FSUrl{
            public string packageName;
            public string key;
            public string srcUrl;
            public string filename = "";
            public string fullfilename = "";
            public long filesize = 0;
            public FSProgressCallback callback = null;
            /// <summary>
            /// The two shorter constructors leave this at USEINITSIZE, and only the third sets a
            /// per-request limit.
            /// </summary>
            public int maxFileSize = USEINITSIZE;
            /// <summary>
            /// Defaults to FSDownloadManagerST.IMAGE_PATH, read as each FSUrl is created.
            /// </summary>
            public string category = FSDownloadManagerST.IMAGE_PATH;
            public Priority priority = Priority.Low;
            public bool newUrl = false;
            
            public FSUrl(string packageName, string key, string url){
                this.packageName = packageName;
                this.key = key;
                srcUrl = url;
            }

            public FSUrl(string packageName, string key, string url, FSProgressCallback callback){
                this.packageName = packageName;
                this.key = key;
                srcUrl = url;
                if( callback != null ){
                    this.callback = callback;
                }
            }

            public FSUrl(string packageName, string key, string url, int maxFileSize, FSProgressCallback callback = null){
                this.packageName = packageName;
                this.key = key;
                srcUrl = url;
                this.maxFileSize = maxFileSize;
                if( callback != null ){
                    this.callback = callback;
                }
            }
        }

        public delegate void FSProgressCallback(long totalSize, long currentSize);

        /// <summary>
        /// The default folders and limits (the multi-view setup app, 102). The manager guards its
        /// queue with its own locks, so useSemaphore asks for nothing more.
        /// </summary>
        public static void Initialize(bool useSemaphore) {
            // Every FSInit field keeps its default: DownloadableMax 16, MaxSize 10485760,
            // MaxFileSize 368640, and null index and image paths.
            Initialize(new FSInit());
        }

        public static void Initialize(string indexPath, string downloadPath, int downloadableMax = 16, int maxSize = 10485760, int maxFileSize = 368640) {
            // This overload always turns the update check on.
            Initialize(indexPath, downloadPath, true, downloadableMax, maxSize, maxFileSize);
        }

        public static void Initialize(string indexPath, string downloadPath, bool updateCheck, int downloadableMax = 16, int maxSize = 10485760, int maxFileSize = 368640) {
            // CheckValidation, UseEnhance, CategoryList and PreserveSize keep their FSInit
            // defaults on this path.
            FSInit data = new FSInit();
            data.IndexPath = indexPath;
            data.ImagePath = downloadPath;
            data.DownloadableMax = downloadableMax;
            data.MaxSize = maxSize;
            data.MaxFileSize = maxFileSize;
            data.UpdateCheck = updateCheck;
            Initialize(data);
        }


        /// <summary>
        /// Acts on the shared type directly and leaves referenceCount and singleton untouched; the
        /// finalizer calls it when the count reaches zero.
        /// </summary>
        public static void Finish(){
            FSPrivilegeUtil.PrivilegeChecker();
            FSDownloadManagerST.Finish();
        }

        public string GetPath(string url, bool requestNotify = false){
            // The forwards rely on singleton being non-null, which holds while this instance is
            // unfinalized because its construction keeps referenceCount at one or more.
            return singleton.GetPath(url, requestNotify);
        }

        // deprecated
        public bool RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener, string autofilename = null ) {
            // Wraps the interface listener so the shared object deals only with FSListener.
            FSListener listenerSafe = new FSListener(listener);
            return singleton.RequestDownloadImage(url, listenerSafe, autofilename );
        }

        public bool RequestDownloadImage(FSUrl url, FSListener listener, string autofilename = null ) {
            return singleton.RequestDownloadImage(url, listener, autofilename );
        }

        public bool Cancel(string srcUrl) {
            return singleton.Cancel(srcUrl);
        }

        public void Clear() {
            singleton.Clear();
        }

        public void SubscribeHandler(IFSGlobalHandler handler) {
            singleton.SubscribeHandler(handler);
        }

        public void UnsubscribeHandler(IFSGlobalHandler handler) {
            singleton.UnsubscribeHandler(handler);
        }

        public bool RemoveImage(string srcUrl, string category = null) {
            return singleton.RemoveImage(srcUrl, category);
        }

        public List<string> GetDownloadedUrl(string category = null) {
            return singleton.GetDownloadedUrl(category);
        }

        #endregion
    }
}
