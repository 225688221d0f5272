/*
 * Keeps an on-disk cache of images downloaded from HTTP URLs, grouped into categories that are
 * directories, each with a size limit. RequestDownloadImage queues a request when DownloadableMax
 * downloads are active, joins it to an in-flight download of the same URL, or passes it through
 * DownloadImage to FSFileDownloader. ResultCallback then records the file, starts the next queued
 * request and notifies listeners on the event thread. The URL map and two counters are saved as
 * JSON and index files by coalesced lazy jobs. Least recently used images are evicted by sequence
 * when a category passes its limit or free space runs short.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Tizen.TV.System;
using System.Timers;
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// A single download manager instance. It implements FSLogger.IExceptionLog, registers with
    /// FSLogger in the constructor and unregisters in the finalizer.
    /// </summary>
    internal class FSDownloadManagerST : FSLogger.IExceptionLog
    {
        /// <summary>
        /// Cache entry for one source URL, serialized into the JSON list file. uri is the local
        /// file path, orgSize is the size reported by the request, and size is the measured file
        /// length, which stays -1 until Save or CalculateTotalSumOfImages fills it.
        /// </summary>
        public class ImageObject
        {
            public string uri;
            public long orgSize;
            /// <summary>
            /// Recency stamp from AllocSequence; a higher value means more recent use. LoadList
            /// resets every loaded entry to 0, so images untouched since startup sort first for
            /// eviction in RemoveOldImage.
            /// </summary>
            public int sequence;
            /// <summary>
            /// Copy of the owning dictionary key. RemoveOldImage fills it just before sorting, so
            /// the entry can still be removed by URL after it has been moved into a plain list.
            /// </summary>
            public string key;
            public bool dirty = true;
            public long size = -1;
            public ImageObject(string _uri, long _orgSize)
            {
                uri = _uri;
                orgSize = _orgSize;
            }
            public override string ToString()
            {
                return string.Format("ImageObject {0} SEQ:{1}", uri, sequence);
            }
        }
        /// <summary>
        /// Per-category limit and running total in bytes. MaxSize may equal
        /// FSDownloadManager.UNLIMITED, which RemoveOldImage skips. CurrentSize is raised by Save,
        /// lowered by RemoveImage and recomputed from disk by CalculateTotalSumOfImages.
        /// </summary>
        private class CategoryInfo
        {
            public int MaxSize = 0;
            public long CurrentSize = 0;
            public CategoryInfo(int _MaxSize)
            {
                MaxSize = _MaxSize;
            }
        }
        /// <summary>
        /// One extra requester waiting on a URL that is already being downloaded. CheckDownloading
        /// stores these, and CbResult calls each listener with the shared result.
        /// </summary>
        private class RequestInfo
        {
            public FSDownloadManager.FSUrl fsUrl = null;
            public FSListener listener = null;
            public RequestInfo(FSDownloadManager.FSUrl fsUrl, FSListener listener)
            {
                this.fsUrl = fsUrl;
                this.listener = listener;
            }
        }

        // The path for index file
        internal static string INDEX_PATH = DB.PATH_DATA + "/fsdm/";
        // The path for image file
        internal static string IMAGE_PATH = DB.PATH_SHARED_TRUSTED + "/data/image/fsdm/";
        // The sub path for image file
        internal static string IMAGE_SUB_PATH = "/run/user/5001/" + DB.PACKAGE_NAME + "/data/image/fsdm/";
        // Initialization Data
        private static FSDownloadManager.FSInit initData = null;
        /// <summary>
        /// Static map from category directory to its limits, shared by every instance and rebuilt
        /// by Init. Its keys are also the directories that CreateFolder creates and ClearFiles
        /// deletes.
        /// </summary>
        private static Dictionary<string, CategoryInfo> CategoryInfoList = new Dictionary<string, CategoryInfo>();
        internal void SubscribeHandler(IFSGlobalHandler handler)
        {
            listGlobalHandler.Add(handler);
        }
        internal void UnsubscribeHandler(IFSGlobalHandler handler)
        {
            listGlobalHandler.Remove(handler);
        }
        /// <summary>
        /// Reached from an event posted by RemoveImage; null handlers are skipped.
        /// </summary>
        protected void NotifyRemove(string url)
        {
            foreach (IFSGlobalHandler handler in listGlobalHandler)
            {
                if (handler == null)
                    continue;

                handler.OnRemove(url);
            }
        }
        /// <summary>
        /// Called by CbResult for every finished download, before the requester's own listener.
        /// </summary>
        protected void NotifyDownloadComplete(FSDownloadManager.FSUrl url, FSDLResult success)
        {
            foreach (IFSGlobalHandler handler in listGlobalHandler)
            {
                handler.OnDownloadComponet(url, success);
            }
        }
        private List<IFSGlobalHandler> listGlobalHandler = new List<IFSGlobalHandler>();

        // Helper functions for keys
        private static string FILE_INDEX
        {
            get
            {
                // Index file of three lines: a format marker "1", index_index and index_timeindex,
                // written by CbSaveIndex and read back by LoadIndex. The path is rebuilt on each
                // read, so it follows changes made to INDEX_PATH by SetInitValue.
                return INDEX_PATH + "downloadmanagerindex.txt";
            }
        }
        private static string FILE_FILES
        {
            get
            {
                // Legacy list format: one flat URL-to-entry dictionary, which LoadList places
                // under IMAGE_PATH. It is read only when NEW_FILE_FILES is absent.
                return INDEX_PATH + "downloadmanagerlist.txt";
            }
        }
        private static string NEW_FILE_FILES
        {
            get
            {
                // Current list format: category-to-dictionary JSON, written by SaveInStorage and
                // preferred by LoadList.
                return INDEX_PATH + "newdownloadmanagerlist.txt";
            }
        }

        private FSFileDownloader fileDownloader = null;
        /// <summary>
        /// index_index numbers generated file names through AllocIndex, and index_timeindex numbers
        /// recency stamps through AllocSequence. Both persist through the index file.
        /// </summary>
        private int index_index = 0;
        private int index_timeindex = 0;
        private bool FilesValidation = true;
        /// <summary>
        /// Static, so the memory-full config flag in RemoveOldImage is set at most once per
        /// process, across instances.
        /// </summary>
        private static bool deleteStarted = false;

        // Allocate index for new image.
        private int AllocSequence()
        {
            // Takes no lock of its own. The callers shown here (GetPath, Save, SaveSequence) hold
            // tsLock while calling it.
            index_timeindex++;
            return index_timeindex;
        }
        private bool flagIndexDirty = false;
        private object objIndex = new object();
        private int eventIndex = 0;
        // Indirect Save index.
        // Proxy function of SaveIndex.
        private void SaveIndex()
        {
            // flagIndexDirty coalesces calls. While a CbSaveIndex event is pending, further calls
            // rely on it, because the write reads the counters only when it finally runs.
            if (flagIndexDirty == false)
            {
                flagIndexDirty = true;
                FSEventManager.Send(CbSaveIndex, new FSEventManager.Object(this), FSEventManager.Priority.Low);
            }
        }

        private void CbSaveIndex(FSEventManager.Object o)
        {
            // Cleared before the job is queued, so a counter change after this point posts a fresh
            // event instead of being absorbed into a write that has already read the values.
            flagIndexDirty = false;
            lock (objIndex)
            {
                // eventIndex counts queued write jobs. Each job decrements it, and only the job
                // that brings it to zero writes. Example: with three jobs queued before any runs,
                // the count goes 3, 2, 1, 0, and only the third job writes the file with the
                // latest counters.
                eventIndex++;
            }
            FSLazyThread.RegisterJob((object oo) =>
            {
                int count = 0;
                lock (objIndex)
                {
                    eventIndex--;
                    count = eventIndex;
                }
                if (count != 0)
                    return;

                FSLogger.DebugC("   index:%d1 / %d2", index_index, index_timeindex);

                try
                {
                    using (FSStreamWriter sw = new FSStreamWriter(FILE_INDEX))
                    {
                        // Format marker, read back as num in LoadIndex, where its value is not
                        // checked further.
                        sw.WriteLine("1");
                        sw.WriteLine(index_index.ToString());
                        sw.WriteLine(index_timeindex.ToString());
                    }
                }
                catch (IOException e)
                {
                    FSLogger.Error(e);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }, "FSDownloadManagerST.CbSaveIndex");
            return;
        }

        /// <summary>
        /// Returns the next file-name number and schedules an index save, so a restart does not
        /// reuse it. For example, 1005 becomes "1005.jpg" or "1005.png" in DownloadImage.
        /// </summary>
        private int AllocIndex()
        {
            lock (tsLock)
            {
                index_index++;

                // Save index on every request to prevent the index from being lost abnormally as much as possible
                SaveIndex();
                return index_index;
            }
        }
        // Index Load, Save
        protected void LoadIndex()
        {
            FSLogger.DebugC("LoadIndex");
            try
            {
                lock (tsLock)
                {
                    using (FSStreamReader sr = new FSStreamReader(FILE_INDEX))
                    {
                        // Any read or parse failure, including a missing file, lands in the catch
                        // below, which wipes the cached files and writes the index again.
                        int num = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        index_index = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        index_timeindex = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        FSLogger.DebugC(".");
                    }
                    // In the event that the file was deleted,
                    // to ensure that the symbols are not duplicated. add 1000.
                    index_index += 1000;
                }

                // Overflow guard on the int counter. After the +1000 bump, a value above
                // 2000000000 restarts both counters at zero and deletes every cached image, so
                // names built from the old counter cannot clash with the restarted ones.
                if (index_index > 2000000000)
                {
                    index_index = 0;
                    index_timeindex = 0;
                    FSLogger.DebugC("index_index overflow");
                    ClearFiles();
                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("File is not found : %s1", e.Message);
                ClearFiles();
                // Saves whatever the counters hold when the read failed, so the index file exists
                // at the next start.
                SaveIndex();
            }
        }
        public bool CheckFileValidation()
        {
            return FilesValidation;
        }

        // Load the list
        protected void LoadList()
        {
            FSLogger.DebugC("LoadList");
            try
            {
                // The category-keyed file takes precedence; the legacy flat file is read only when
                // it is missing.
                if (FSFile.Exists(NEW_FILE_FILES))
                {
                    using (new CheckTime("LoadList"))
                    {
                        using (FSStreamReader sr = new FSStreamReader(NEW_FILE_FILES))
                        {
                            string data = sr.ReadToEnd();
                            lock (tsLock)
                            {
                                // If the text deserializes to null, for example JSON null, the
                                // existing map is left untouched.
                                Dictionary<string, Dictionary<string, ImageObject>> temp = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, ImageObject>>>(data);
                                if (temp != null)
                                {
                                    hashImageObject = temp;
                                    foreach (var type in hashImageObject)
                                    {
                                        foreach (var item in type.Value)
                                        {
                                            // Loaded entries start clean and with sequence 0, so
                                            // anything used or saved later in this session ranks
                                            // above them for keeping.
                                            item.Value.dirty = false;
                                            item.Value.sequence = 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (FSFile.Exists(FILE_FILES))
                {
                    using (FSStreamReader sr = new FSStreamReader(FILE_FILES))
                    {
                        string data = sr.ReadToEnd();
                        lock (tsLock)
                        {
                            Dictionary<string, ImageObject> temp = JsonConvert.DeserializeObject<Dictionary<string, ImageObject>>(data);
                            if (temp != null)
                            {
                                // Legacy entries all go into the default IMAGE_PATH category.
                                hashImageObject.Clear();
                                hashImageObject.Add(IMAGE_PATH, temp);
                                foreach (var type in hashImageObject)
                                {
                                    foreach (var item in type.Value)
                                    {
                                        item.Value.dirty = false;
                                        item.Value.sequence = 0;
                                    }
                                }
                            }
                        }
                    }
                }

                if (!FilesValidation)
                {
                    ClearIndex();
                    ClearFiles();
                    index_index = 0;
                    index_timeindex = 0;
                    lock (tsLock)
                    {
                        hashImageObject.Clear();
                    }
                }
            }
            catch (Exception)
            {
                // Any load failure discards everything: the index file, the list files, every
                // cached image directory and the in-memory map. Both counters also restart at
                // zero.
                FSLogger.ErrorC("");
                ClearIndex();
                ClearFiles();
                index_index = 0;
                index_timeindex = 0;
                lock (tsLock)
                {
                    hashImageObject.Clear();
                }
            }
        }

        /// <summary>
        /// Each group of directories is created in its own try block, so a failure in one group
        /// still lets the others be attempted; failures are only logged. Inside the category loop,
        /// an exception stops the categories that follow.
        /// </summary>
        internal static void CreateFolder()
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(INDEX_PATH);
                if (dir.Exists == false)
                    dir.Create();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            try
            {
                foreach (var item in CategoryInfoList)
                {
                    DirectoryInfo dir = new DirectoryInfo(item.Key);
                    if (dir.Exists == false)
                        dir.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            try
            {
                // IMAGE_SUB_PATH is not affected by SetInitValue, and Init deletes it before
                // calling this on every start.
                DirectoryInfo dir = new DirectoryInfo(IMAGE_SUB_PATH);
                if (dir.Exists == false)
                    dir.Create();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        // CONSTRUCTOR
        protected int activityCount = 0;
        /// <summary>
        /// tsLock guards hashImageObject, both buffers, activityCount and CategoryInfoList updates.
        /// downloadingLock guards downloading, and flagDirtyLock guards flagDirty. Several methods
        /// take tsLock again while already holding it, which C# monitors allow.
        /// </summary>
        protected readonly object tsLock = new object();
        protected readonly object downloadingLock = new object();
        protected readonly object flagDirtyLock = new object();
        private Timer timer = null;
        public FSDownloadManagerST()
        {
            using (new CheckTime("FSDownloadManagerST:Constructor"))
            {
                Init();

                if (timer != null)
                {
                    timer.Stop();
                    timer = null;
                }

                // 300 * 1000 ms is five minutes. OnTimer stops the timer on its first tick, so the
                // orphan-file sweep runs once per instance.
                timer = new Timer(300 * 1000); //*60(sec)*5(minutes)
                timer.Elapsed += new ElapsedEventHandler(OnTimer);
                timer.Start();
                FSLogger.RegisterException(this);
            }
        }

        /// <summary>
        /// The finalizer unregisters from FSLogger, drops both maps under their own locks and stops
        /// the timer. The static CategoryInfoList is left intact.
        /// </summary>
        ~FSDownloadManagerST()
        {
            FSLogger.UnregisterException(this);
            FSLogger.DebugC("Destructor");
            lock (tsLock)
            {
                hashImageObject = null;
            }
            lock (downloadingLock)
            {
                downloading = null;
            }

            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }
        private static void ClearIndex()
        {
            try
            {
                FSFile.Remove(FILE_INDEX);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// Deletes everything the cache owns on disk, then recreates the folders. The legacy image
        /// directory is removed only when the legacy list file exists, and category directories are
        /// removed recursively. An exception in the first block skips the rest of that block, but
        /// IMAGE_SUB_PATH is still attempted.
        /// </summary>
        private static void ClearFiles()
        {
            try
            {
                if (FSFile.Exists(FILE_FILES))
                {
                    FSFile.Remove(FILE_FILES);
                    Directory.Delete(IMAGE_PATH, true);
                }

                FSFile.Remove(NEW_FILE_FILES);
                foreach (var item in CategoryInfoList)
                {
                    if (Directory.Exists(item.Key))
                    {
                        Directory.Delete(item.Key, true);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Can't delete file. path: %s1", e.Message);
            }

            try
            {
                Directory.Delete(IMAGE_SUB_PATH, true);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Can't delete file. path: %s1", e.Message);
            }

            // Recreates the directories so later writes of the index and of images have somewhere
            // to go.
            CreateFolder();
        }

        // GETTER
        private string GetCategory(string srcUrl)
        {
            // Linear scan over the categories. Returns the first category whose map holds the URL,
            // or null when none does.
            lock (tsLock)
            {
                foreach (KeyValuePair<string, Dictionary<string, ImageObject>> pair in hashImageObject)
                {
                    if (pair.Value.ContainsKey(srcUrl))
                    {
                        return pair.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the cached file for a URL and marks it as just used. Returns "" when the URL
        /// does not start with "http" (which includes https), is not cached, or its file is gone;
        /// in the last case the stale entry is also dropped.
        /// </summary>
        public string GetPath(string url, bool requestNotify)
        {
            if (url.StartsWith("http") == false)
            {
                FSLogger.DebugC("This is not HTTP URL : %s1", url);
                return "";
            }
            FSLogger.DebugC("GetPath:: %s1", url);

            lock (tsLock)
            {
                string category = GetCategory(url);
                if (category == null)
                {
                    FSLogger.DebugC("GetPath Fail");
                    return "";
                }
                else
                {
                    try
                    {
                        FileInfo file = new FileInfo(hashImageObject[category][url].uri);
                        if (file.Exists == true)
                        {
                            FSLogger.DebugC("GetPath Success: %s1,   URL:%s2", hashImageObject[category][url].uri, url);
                            // Refreshing the sequence on each read is what makes RemoveOldImage
                            // evict the least recently read images first.
                            hashImageObject[category][url].sequence = AllocSequence();
                            return hashImageObject[category][url].uri;
                        }
                        else
                        {
                            FSLogger.DebugC("GetPath Fail: %s1 not exists", hashImageObject[category][url].uri);
                            hashImageObject[category].Remove(url);
                            return "";
                        }
                    }
                    catch
                    {
                        // FileInfo can throw for a malformed path, and the entry is then dropped
                        // as if its file were missing.
                        FSLogger.ErrorC("GetPath Exception: %s1", hashImageObject[category][url].uri);
                        hashImageObject[category].Remove(url);
                        return "";
                    }
                }
            }
        }

        // Service functions
        public List<string> GetDownloadedUrl(string category = null)
        {
            try
            {
                // A null category means the default IMAGE_PATH category. The returned list is
                // built from a copy taken under tsLock, so later cache changes do not affect it.
                // null means the category has no map or an error occurred.
                if (category == null)
                    category = IMAGE_PATH;
                FSLogger.DebugC("category : %s1", category);
                Dictionary<string, ImageObject> clone_dic;
                lock (tsLock)
                {
                    if (hashImageObject.ContainsKey(category) == false)
                    {
                        FSLogger.DebugC("category is not in cache");
                        return null;
                    }
                    clone_dic = new Dictionary<string, ImageObject>(hashImageObject[category]);
                }
                return new List<string>(clone_dic.Keys);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Static; it takes effect for an instance only if called before that instance's Init,
        /// which reads initData and the paths when building categories and folders. Empty paths
        /// keep the defaults. The category map is replaced with a copy, so later edits to the
        /// caller's original dictionary are not seen. Because initData is the caller's own object,
        /// that object's CategoryList now refers to the copy.
        /// </summary>
        public static void SetInitValue(FSDownloadManager.FSInit data)
        {
            FSLogger.DebugC("");
            initData = null;
            initData = data;

            if (!string.IsNullOrEmpty(data.IndexPath))
            {
                INDEX_PATH = data.IndexPath;
            }

            if (!string.IsNullOrEmpty(data.ImagePath))
            {
                IMAGE_PATH = data.ImagePath;
            }

            if (data.CategoryList != null)
            {
                initData.CategoryList = new Dictionary<string, int>(data.CategoryList);
            }
        }

        /// <summary>
        /// Order matters. Categories are built before CreateFolder so their directories get
        /// created. LoadIndex runs before LoadList, so a list failure can reset the counters
        /// LoadIndex has just read. Size totals are measured only after the list is loaded.
        /// </summary>
        public void Init()
        {
            try
            {
                if (initData == null)
                    initData = new FSDownloadManager.FSInit();

                if (initData.CategoryList == null)
                {
                    // Without a category list, the default image directory becomes the only
                    // category, limited by MaxSize.
                    initData.CategoryList = new Dictionary<string, int>
                    {
                        { IMAGE_PATH, initData.MaxSize }
                    };
                }
                lock (tsLock)
                {
                    // CategoryInfoList is static, so this rebuild resets CurrentSize to 0 for
                    // every instance until the background total below restores it.
                    CategoryInfoList.Clear();

                    foreach (KeyValuePair<string, int> pair in initData.CategoryList)
                    {
                        CategoryInfoList.Add(pair.Key, new CategoryInfo(pair.Value));
                    }

                    // Make sure the default path is always a category.
                    if (CategoryInfoList.ContainsKey(IMAGE_PATH) == false)
                    {
                        CategoryInfoList.Add(IMAGE_PATH, new CategoryInfo(initData.MaxSize));
                    }
                }
                FSLogger.DebugC("Init : INDEX_PATH:%s1, IMAGE_PATH:%s2", INDEX_PATH, IMAGE_PATH);
                FSLogger.DebugC("Init : DownloadableMax:%d1, MaxSize:%d2, MAX_FILE_SIZE:%d3", initData.DownloadableMax, initData.MaxSize, initData.MaxFileSize);
                FSLogger.DebugC("Init : UpdateCheck:%s1, CheckValidation:%s2, UseEnhance:%s3", initData.UpdateCheck ? "T" : "F", initData.CheckValidation ? "T" : "F", initData.UseEnhance ? "T" : "F");

                if (fileDownloader == null)
                {
                    fileDownloader = new FSFileDownloader(initData.MaxFileSize);
                }
                else
                {
                    fileDownloader.MaxFileSize = initData.MaxFileSize;
                }
                fileDownloader.updateCheck = initData.UpdateCheck;
                fileDownloader.checkValidation = initData.CheckValidation;
                fileDownloader.useEnhance = initData.UseEnhance;

                try
                {
                    // The sub path is emptied on every start. A failure, for example when the
                    // directory does not exist yet, is only logged, and CreateFolder recreates it.
                    Directory.Delete(IMAGE_SUB_PATH, true);
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("Can't file path: %s1", e.Message);
                }

                CreateFolder();
                Start();

                LoadIndex();

                LoadList();
                // With an unlimited overall MaxSize, the per-category totals are left at 0 here,
                // and CbSaveList skips eviction by size as well.
                if (initData.MaxSize == FSDownloadManager.UNLIMITED)
                    return;

                // Totals are measured on a parallel task, not on the thread that runs the
                // constructor.
                FSParallelThread.Task((t) =>
                {
                    using (new CheckTime("FSDownloadManager::CalculateTotalSumOfImages"))
                    {
                        CalculateTotalSumOfImages();
                    }
                    return null;
                }
                , waitMs: 5000
                , syncflag: false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public static void Finish()
        {
        }

        internal void Start()
        {
        }

        private bool flagDirty = false;
        private object objList = new object();
        private int eventList = 0;
        /// <summary>
        /// Marks an existing entry as just used; unknown categories or URLs are ignored. OnFSResult
        /// calls it for the Success and Equal results.
        /// </summary>
        protected void SaveSequence(FSDownloadManager.FSUrl url)
        {
            lock (tsLock)
            {
                if (hashImageObject.ContainsKey(url.category))
                {
                    if (hashImageObject[url.category].ContainsKey(url.srcUrl))
                    {
                        hashImageObject[url.category][url.srcUrl].sequence = AllocSequence();
                    }
                }
            }
        }
        /// <summary>
        /// Records a finished download. Any earlier entry for the URL is dropped and a new one is
        /// added with a fresh sequence. The new entry gets the request's size as orgSize and the
        /// on-disk length as size, and that length is added to the category total. A missing file
        /// records a size of 0. The list is then scheduled for saving.
        /// </summary>
        protected void Save(FSDownloadManager.FSUrl url)
        {
            FSLogger.DebugC(url.category);
            lock (tsLock)
            {
                if ((hashImageObject.ContainsKey(url.category)) && (hashImageObject[url.category].ContainsKey(url.srcUrl)))
                {
                    FSLogger.DebugC("Remove url: %s1", url.srcUrl);
                    hashImageObject[url.category].Remove(url.srcUrl);
                }

                long filesize = 0;
                FileInfo file = new FileInfo(url.fullfilename);
                if (file.Exists == true)
                {
                    filesize = file.Length;
                    // CategoryInfoList is indexed directly, so a category that Init did not
                    // register throws KeyNotFoundException.
                    CategoryInfoList[url.category].CurrentSize += filesize;
                }
                if (hashImageObject.ContainsKey(url.category))
                    hashImageObject[url.category].Add(url.srcUrl, new ImageObject(url.fullfilename, url.filesize));
                else
                    hashImageObject.Add(url.category, new Dictionary<string, ImageObject> { { url.srcUrl, new ImageObject(url.fullfilename, url.filesize) } });
                hashImageObject[url.category][url.srcUrl].size = filesize;
                hashImageObject[url.category][url.srcUrl].sequence = AllocSequence();
            }

            // Same coalescing as SaveIndex: at most one CbSaveList event is pending at a time.
            lock (flagDirtyLock)
            {
                if (flagDirty == false)
                {
                    flagDirty = true;
                    FSEventManager.Send(CbSaveList, new FSEventManager.Object(this), FSEventManager.Priority.Low);
                }
            }
        }

        private void CbSaveList(FSEventManager.Object o)
        {
            // userdata is the instance passed in by Save or RemoveImage, so client is the same
            // object as this.
            var client = (FSDownloadManagerST)o.userdata;
            lock (client.flagDirtyLock)
            {
                client.flagDirty = false;
            }
            // eventList works like eventIndex. Only the last queued job writes the list, using the
            // map as it stands at that moment.
            lock (objList)
            {
                eventList++;
            }

            FSLazyThread.RegisterJob((object oo) =>
            {
                int count = 0;
                lock (objList)
                {
                    eventList--;
                    count = eventList;
                }

                if (count != 0)
                    return;

                // Each category map is copied under tsLock and serialized outside it. The copies
                // are shallow, so the ImageObject instances are still shared with the live map.
                Dictionary<string, Dictionary<string, ImageObject>> temp = new Dictionary<string, Dictionary<string, ImageObject>>();
                using (new CheckTime("SaveFile"))
                {
                    lock (tsLock)
                    {
                        foreach (KeyValuePair<string, Dictionary<string, ImageObject>> pair in hashImageObject)
                        {
                            Dictionary<string, ImageObject> ss = new Dictionary<string, ImageObject>(pair.Value);
                            temp.Add(pair.Key, ss);
                        }
                    }

                    SaveInStorage(temp);
                }

                // After each save, categories over their limits are trimmed. Each RemoveImage call
                // that finds an entry schedules another save, and with it another trim pass.
                if (initData.MaxSize == FSDownloadManager.UNLIMITED)
                    return;

                using (new CheckTime("Calculate Size"))
                {
                    RemoveOldImage();
                }
            }, "FSDownloadManagerST.CbSaveList");
            return;
        }

        /// <summary>
        /// Writes the whole category map as indented JSON to the new-format list file. Failures are
        /// only logged, so until a later save succeeds the file on disk lags behind the in-memory
        /// map.
        /// </summary>
        private void SaveInStorage(Dictionary<string, Dictionary<string, ImageObject>> dic)
        {
            try
            {
                using (FSStreamWriter sw = new FSStreamWriter(NEW_FILE_FILES))
                {
                    var data = JsonConvert.SerializeObject(dic, Newtonsoft.Json.Formatting.Indented);
                    sw.WriteLine(data);
                }
            }
            catch (IOException e)
            {
                FSLogger.Error(e);
            }
            catch (UnauthorizedAccessException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Recomputes each category's CurrentSize from the files on disk and stores each file's
        /// length in its entry. Entries with an empty uri or a missing file add nothing and keep
        /// their old size. Categories present in the map but not in CategoryInfoList are measured
        /// but not stored. tsLock is held for the whole scan.
        /// </summary>
        private void CalculateTotalSumOfImages()
        {
            lock (tsLock)
            {
                try
                {
                    foreach (var type in hashImageObject)
                    {
                        long newTotal = 0;
                        foreach (var item in type.Value)
                        {
                            if (string.IsNullOrEmpty(item.Value.uri))
                                continue;

                            try
                            {
                                FileInfo file = new FileInfo(item.Value.uri);
                                if (file.Exists == true)
                                {
                                    newTotal += file.Length;
                                    item.Value.size = file.Length;
                                }
                            }
                            catch (Exception e)
                            {
                                FSLogger.ErrorC("%s1, %s2", item.Value.uri, e.Message);
                                continue;
                            }
                        }
                        if (CategoryInfoList.ContainsKey(type.Key))
                        {
                            CategoryInfoList[type.Key].CurrentSize = newTotal;
                        }
                    }

                    foreach (var item in CategoryInfoList)
                    {
                        FSLogger.DebugC("%s1, %d1, %d2", item.Key, item.Value.MaxSize, item.Value.CurrentSize);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Always returns true; the outcome arrives through the listener. When DownloadableMax
        /// downloads are active, the request is inserted at the head of the high or normal buffer,
        /// so among waiting requests of the same priority the newest starts first. Otherwise a URL
        /// already in flight just gains another waiting listener, and a new URL starts through
        /// DownloadImage.
        /// </summary>
        public bool RequestDownloadImage(FSDownloadManager.FSUrl url, FSListener listener, string autofilename = null)
        {
            lock (tsLock)
            {
                // activityCount covers downloads that have started but whose result has not yet
                // reached RequestDownloadFromBuffer.
                if (activityCount >= initData.DownloadableMax)
                {
                    FSLogger.DebugC("%s1 Add buffer", url.srcUrl);
                    if (url.priority == FSDownloadManager.Priority.High)
                    {
                        listBufferHigh.Insert(0, new DownloadBuffer(url, listener, autofilename));
                    }
                    else
                    {
                        listBuffer.Insert(0, new DownloadBuffer(url, listener, autofilename));
                    }
                    return true;
                }
            }

            if (CheckDownloading(url, listener) == false)
            {
                DownloadImage(url, listener, autofilename);
            }
            return true;
        }
        /// <summary>
        /// Pending requests. RequestDownloadFromBuffer drains them from index 0, high buffer first,
        /// and Cancel prunes them.
        /// </summary>
        public List<DownloadBuffer> listBuffer = new List<DownloadBuffer>();
        public List<DownloadBuffer> listBufferHigh = new List<DownloadBuffer>();
        /// <summary>
        /// One instance per started download. FSFileDownloader calls OnFSResult, which updates the
        /// cache and frees the slot on the calling thread, then posts CbResult so notifications are
        /// delivered through FSEventManager.
        /// </summary>
        protected class ResultCallback : FSFileDownloader.FSResult
        {
            private class DownloadingNoti
            {
                public FSListener listener;
                public FSDLResult result;
                public FSDownloadManager.FSUrl url;
                public DownloadingNoti(FSListener listener, FSDLResult result, FSDownloadManager.FSUrl url)
                {
                    this.listener = listener;
                    this.result = result;
                    this.url = url;
                }
            }

            private FSDownloadManagerST parent = null;
            private FSListener listener = null;
            public ResultCallback(FSDownloadManagerST p, FSListener l)
            {
                parent = p;
                listener = l;
            }
            /// <summary>
            /// Runs from FSEventManager with userdata set to the ResultCallback and param holding
            /// the result and the URL. Notifications go in this order: global handlers, then the
            /// original requester, then each listener that joined while the download was in flight.
            /// </summary>
            public static void CbResult(FSEventManager.Object context)
            {
                var obj = (ResultCallback)context.userdata;

                var ret = (FSDLResult)context.param[0];
                var url = (FSDownloadManager.FSUrl)context.param[1];

                using (new CheckTime(string.Format("CbResult : {0}, {1}, ret:{2}", url.srcUrl, url.fullfilename, ret)))
                {
                    // Callback to all requestors
                    try
                    {
                        obj.parent.NotifyDownloadComplete(url, ret);
                        obj.listener?.Invoke(ret, url);

                        List<DownloadingNoti> list = new List<DownloadingNoti>();
                        // Joined listeners are collected, and the URL's in-flight marker is
                        // removed, under downloadingLock. The listeners are invoked only after the
                        // lock is released, so a listener that requests the same URL again starts
                        // a new download instead of joining the finished one.
                        lock (obj.parent.downloadingLock)
                        {
                            if (obj.parent.downloading.ContainsKey(url.srcUrl) == false)
                                return;

                            if (obj.parent.downloading[url.srcUrl] != null)
                            {
                                foreach (var t in obj.parent.downloading[url.srcUrl])
                                {
                                    if (t == null || t.listener == null)
                                        continue;

                                    list.Add(new DownloadingNoti(t.listener, ret, t.fsUrl));
                                }
                                obj.parent.downloading[url.srcUrl] = null;
                            }

                            obj.parent.downloading.Remove(url.srcUrl);
                        }
                        foreach (var item in list)
                        {
                            item.listener.Invoke(item.result, item.url);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }

            /// <summary>
            /// Frees the finished download's slot and starts at most one buffered request, high
            /// priority first. A buffered entry whose URL is already in flight is absorbed by
            /// CheckDownloading as a joined listener and the loop moves on, so one call can consume
            /// several entries but starts only one download.
            /// </summary>
            private void RequestDownloadFromBuffer()
            {
                using (new CheckTime("RequestDownloadFromBuffer"))
                {
                    try
                    {
                        lock (parent.tsLock)
                        {
                            // Every started download incremented activityCount, including the
                            // failure path in DownloadImage, so this decrement balances it.
                            parent.activityCount--;
                            while (parent.listBufferHigh.Count > 0)
                            {
                                FSLogger.DebugC("COUNT:%d1", parent.listBufferHigh.Count);
                                var download_item = parent.listBufferHigh[0];
                                parent.listBufferHigh.RemoveAt(0);
                                if (parent.CheckDownloading(download_item.url, download_item.listener) == false)
                                {
                                    // DownloadImage is called while tsLock is held, and its own
                                    // tsLock sections re-enter the same monitor.
                                    parent.DownloadImage(download_item.url, download_item.listener, download_item.autofilename);
                                    return;
                                }
                            }

                            while (parent.listBuffer.Count > 0)
                            {
                                FSLogger.DebugC("COUNT:%d1", parent.listBuffer.Count);
                                var download_item = parent.listBuffer[0];
                                parent.listBuffer.RemoveAt(0);
                                if (parent.CheckDownloading(download_item.url, download_item.listener) == false)
                                {
                                    parent.DownloadImage(download_item.url, download_item.listener, download_item.autofilename);
                                    return;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }
            /// <summary>
            /// Success stores the downloaded file, and Equal only refreshes the sequence of the
            /// existing entry. Fail and Cancel leave the cache unchanged. Any other value throws
            /// before the slot is freed or any listener is told.
            /// </summary>
            public override void OnFSResult(FSDLResult ret, FSDownloadManager.FSUrl url)
            {
                switch (ret)
                {
                    case FSDLResult.Success:
                        {
                            parent.SaveSequence(url);
                            lock (parent.tsLock) { parent.Save(url); }
                            break;
                        }
                    case FSDLResult.Fail:
                    case FSDLResult.Cancel:
                        break;

                    case FSDLResult.Equal:
                        parent.SaveSequence(url);
                        break;
                    default:
                        throw new Exception(string.Format("don't know {0} type", ret));
                }

                FSLogger.DebugC("ResultCallback::OnResult ret:%s1 srcurl:%s2 desturl:%s3 orgSize:%d1 ", FSLogger.GetEnumName(ret), url.srcUrl, url.fullfilename, url.filesize);

                // The slot is freed before notifications are posted, so a waiting request can
                // start without waiting for listener delivery.
                RequestDownloadFromBuffer();

                FSEventManager.Send(CbResult, new FSEventManager.Object(this, ret, url), FSEventManager.Priority.Low);
            }
        }

        /// <summary>
        /// A buffered request: the URL object, its listener and the optional fixed file name that
        /// is later passed to DownloadImage.
        /// </summary>
        internal class DownloadBuffer
        {
            public FSDownloadManager.FSUrl url;
            public FSListener listener;
            public string autofilename;
            public DownloadBuffer(FSDownloadManager.FSUrl url, FSListener listener, string autofilename)
            {
                this.url = url;
                this.listener = listener;
                this.autofilename = autofilename;
            }
        }
        /// <summary>
        /// Returns false only when the space check fails, and the listener then gets Fail through
        /// ResultCallback. A URL whose cached file exists is still handed to the downloader, with
        /// the cached path and original size. A new URL gets a generated file name, or autofilename
        /// as both filename and fullfilename, and may first evict old images to make room.
        /// </summary>
        private bool DownloadImage(FSDownloadManager.FSUrl url, FSListener listener, string autofilename)
        {
            FSLogger.DebugC("DownloadImage url : %s1, packageName:%s2", url.srcUrl, url.packageName);

            var exists = false;
            var path = GetPath(url.srcUrl, false);
            if (string.IsNullOrEmpty(path) == false)
            {
                FSLogger.DebugC("Rechecking image");
                try
                {
                    FileInfo file = new FileInfo(path);
                    if (file.Exists == true)
                    {
                        exists = true;
                    }
                }
                catch (Exception)
                {
                    FSLogger.DebugC("file '%s1' is not exist.", path);
                }
            }

            if (exists == false)
            {
                url.newUrl = true;

                lock (tsLock)
                {
                    long needSize = 0;
                    // The space check applies only when PreserveSize is set and GetNeedSize
                    // reports a shortfall. needSize is assigned inside the condition, so it stays
                    // 0 when PreserveSize is 0.
                    if (initData.PreserveSize != 0 && (needSize = GetNeedSize(url)) > 0)
                    {
                        // IsMemoryAvailable asks whether evicting every cached image could cover
                        // the shortfall. If it could not, the request fails without touching the
                        // cache.
                        if (IsMemoryAvailable(needSize) == false)
                        {
                            // Failing through ResultCallback also releases a slot in
                            // RequestDownloadFromBuffer, so the slot is counted here first to
                            // keep activityCount balanced.
                            activityCount++;
                            new ResultCallback(this, listener).OnFSResult(FSDLResult.Fail, url);
                            return false;
                        }

                        // memory is spared before download
                        RemoveOldImage(url, needSize);
                    }
                }

                // Without autofilename, the name comes from AllocIndex, ending in .jpg when
                // UseEnhance is set and .png otherwise.
                if (autofilename == null)
                {
                    int index = AllocIndex();
                    if (initData.UseEnhance == true)
                        url.filename = index.ToString() + ".jpg";
                    else
                        url.filename = index.ToString() + ".png";
                }
                else
                {
                    url.filename = autofilename;
                    url.fullfilename = autofilename;
                }
            }
            else
            {
                url.fullfilename = path;
                var category = GetCategory(url.srcUrl);
                lock (tsLock)
                {
                    // The orgSize recorded by the earlier download is passed along with the cached
                    // path.
                    url.filesize = hashImageObject[category][url.srcUrl].orgSize;
                }
            }

            lock (tsLock)
            {
                // Counted only here, after the file name is chosen; the buffer check in
                // RequestDownloadImage reads this counter.
                activityCount++;
            }

            FSLogger.DebugC("RequestDownloadImage src : %s1 / %s2", url.srcUrl, path);
            fileDownloader.DownloadInBackground(url, new ResultCallback(this, listener));

            return true;
        }

        /// <summary>
        /// Bytes that must be freed on the drive holding url.category: the shortfall below
        /// PreserveSize plus room for one file (url.maxFileSize when positive, else MaxFileSize).
        /// Example: PreserveSize 100 MB, 90 MB free and a 5 MB file limit give 10 + 5 = 15 MB. With
        /// 200 MB free the result is -95 MB, so DownloadImage skips eviction.
        /// </summary>
        private long GetNeedSize(FSDownloadManager.FSUrl url)
        {
            var freeSpace = new DriveInfo(url.category);

            var needSize = (initData.PreserveSize - freeSpace.AvailableFreeSpace) + (url.maxFileSize > 0 ? url.maxFileSize : initData.MaxFileSize);
            FSLogger.DebugC("FreeSpace%d1, Preserve%d2, MaxFileSize %d3", freeSpace.AvailableFreeSpace, initData.PreserveSize, url.maxFileSize);

            return needSize;
        }
        /// <summary>
        /// Compares needSize with the bytes held by all categories, which is the most that eviction
        /// could free; free disk space is not consulted here.
        /// </summary>
        private bool IsMemoryAvailable(long needSize)
        {
            long total = 0;
            lock (tsLock)
            {
                foreach (var item in CategoryInfoList)
                {
                    total += item.Value.CurrentSize;
                }
            }

            FSLogger.DebugC("NeedSize:%d1, TotalSize:%d2", needSize, total);
            return total >= needSize;
        }

        /// <summary>
        /// Removes a URL's entry and deletes its file. A null category is looked up first, and an
        /// unknown URL returns false. The result is true only when a file was deleted, but
        /// notifications and a list save follow whenever the entry was found, even if its file was
        /// already gone. If deleting throws, the entry is still dropped, but nothing is notified or
        /// saved.
        /// </summary>
        public bool RemoveImage(string srcUrl, string category)
        {
            FSLogger.DebugC("RemoveImage   srcUrl: %s1", srcUrl);

            var found = false;
            var removed = false;
            if (category == null)
            {
                category = GetCategory(srcUrl);
                if (category == null)
                    return false;
            }

            lock (tsLock)
            {
                found = hashImageObject.ContainsKey(category) && hashImageObject[category].ContainsKey(srcUrl);
                if (found == true)
                {
                    var item = hashImageObject[category][srcUrl];
                    FSLogger.DebugC("File remove :%s1", item.uri);
                    try
                    {
                        FileInfo file = new FileInfo(item.uri);
                        if (file.Exists == true)
                        {
                            // The category total drops by the file's actual length; the nested
                            // lock re-enters the tsLock already held.
                            lock (tsLock) { CategoryInfoList[category].CurrentSize -= file.Length; }
                            file.Delete();
                            removed = true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("MESSAGE:%s1", e.Message);
                        found = false;
                    }
                    hashImageObject[category][srcUrl] = null;
                    hashImageObject[category].Remove(srcUrl);
                }
                else
                {
                    FSLogger.DebugC("File not found:%s1", srcUrl);
                }
            }

            if (found == true)
            {
                // NotifyRemove runs later on the event thread, outside tsLock.
                FSEventManager.Send((o) =>
                {
                    NotifyRemove(srcUrl);
                }, null, FSEventManager.Priority.Low);

                lock (flagDirtyLock)
                {
                    if (flagDirty == false)
                    {
                        flagDirty = true;
                        FSEventManager.Send(CbSaveList, new FSEventManager.Object(this), FSEventManager.Priority.Low);
                    }
                }
            }
            return removed;
        }

        /// <summary>
        /// Cancels only requests still waiting in the buffers; a download already in flight, and
        /// any listener joined to it, are not affected. Matching entries from both buffers receive
        /// Cancel, called after tsLock is released. Always returns true.
        /// </summary>
        public bool Cancel(string srcUrl)
        {
            var listRemoved = new List<DownloadBuffer>();
            lock (tsLock)
            {
                foreach (var item in listBuffer)
                {
                    if (item.url.srcUrl == srcUrl)
                    {
                        listRemoved.Add(item);
                    }
                }
                listBuffer.RemoveAll(item => item.url.srcUrl == srcUrl);

                foreach (var item in listBufferHigh)
                {
                    if (item.url.srcUrl == srcUrl)
                    {
                        listRemoved.Add(item);
                    }
                }
                listBufferHigh.RemoveAll(item => item.url.srcUrl == srcUrl);
            }

            foreach (var item in listRemoved)
            {
                FSLogger.DebugC("Cancel %s1", item.url.srcUrl);
                item.listener.Invoke(FSDLResult.Cancel, item.url);
            }
            return true;
        }

        /// <summary>
        /// Wipes the index file and every cached file on disk. The in-memory map and the counters
        /// are left as they are.
        /// </summary>
        public void Clear()
        {
            ClearIndex();
            ClearFiles();
        }

        /// <summary>
        /// Writes file listings with sizes for the image directory, the index directory and several
        /// fixed share directories. It then writes a breadth-first listing of every file under the
        /// share root with its total, followed by the raw list JSON, and returns null. The first
        /// four listings are not wrapped in try, so a missing directory there throws to the caller.
        /// </summary>
        public string DebugInfo(ref StreamWriter writer)
        {
            writer.WriteLine("# DownloadManager");

            writer.WriteLine("--" + IMAGE_PATH);
            long size = 0;
            string[] files;
            files = Directory.GetFiles(IMAGE_PATH, "*");
            foreach (string file in files)
            {
                FileInfo f = new FileInfo(file);
                writer.WriteLine(string.Format("{0}:{1}", f.Name, f.Length));
                size += f.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));

            writer.WriteLine("--" + INDEX_PATH);
            size = 0;
            files = Directory.GetFiles(INDEX_PATH, "*");
            foreach (string file in files)
            {
                FileInfo f = new FileInfo(file);
                writer.WriteLine(string.Format("{0}:{1}", f.Name, f.Length));
                size += f.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));

            writer.WriteLine("--/home/owner/share-----");
            files = Directory.GetFiles("/home/owner/share/", "*");
            size = 0;
            foreach (string file in files)
            {
                FileInfo f = new FileInfo(file);
                writer.WriteLine(string.Format("{0}:{1}", f.Name, f.Length));
                size += f.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));

            writer.WriteLine("--/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist-----");
            files = Directory.GetFiles("/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist/", "*");
            size = 0;
            foreach (string file in files)
            {
                FileInfo f = new FileInfo(file);
                writer.WriteLine(string.Format("{0}:{1}", f.Name, f.Length));
                size += f.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));


            try
            {
                writer.WriteLine("--DIR_RECUR------");

                List<string> foldersInDir = new List<string>();
                // foldersInDir works as a queue. The head is listed and removed, and its
                // subdirectories are appended, which gives a breadth-first walk.
                string[] folds = Directory.GetDirectories("/home/owner/share/");
                foreach (var f in folds)
                {
                    foldersInDir.Add(f);
                }
                size = 0;
                while (foldersInDir.Count > 0)
                {
                    string dirName = foldersInDir[0];
                    writer.WriteLine(dirName + "\n");
                    files = Directory.GetFiles(dirName, "*");
                    foreach (string file in files)
                    {
                        FileInfo f = new FileInfo(file);
                        writer.WriteLine(string.Format("{0}:{1}", file, f.Length));
                        size += f.Length;
                    }
                    foldersInDir.RemoveAt(0);

                    string[] dirs = Directory.GetDirectories(dirName);
                    if (dirs.Length != 0)
                    {
                        foreach (string d in dirs)
                        {
                            foldersInDir.Add(d);
                        }
                    }
                }
                writer.WriteLine(string.Format("SIZE:{0}", size));
                writer.WriteLine("-----------------");
            }
            catch (Exception e)
            {
                FSLogger.DebugC("ERROR :%s1", e.Message);
            }

            try
            {
                using (FSStreamReader sr = new FSStreamReader(NEW_FILE_FILES))
                {
                    writer.WriteLine(sr.ReadToEnd());
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("ERROR :%s1", e.Message);
            }
            writer.WriteLine("-----------------");

            return null;
        }

        /// <summary>
        /// Works in two modes. With url null (after a list save), it trims each limited category
        /// that has reached its MaxSize, evicting the lowest sequences first until that category is
        /// below the limit. With url set (before a download), it evicts from limited categories
        /// whatever their totals until the bytes freed reach needSize. In both modes the first
        /// stopping point returns from the whole method, leaving the remaining categories for a
        /// later call.
        /// </summary>
        private void RemoveOldImage(FSDownloadManager.FSUrl url = null, long needSize = 0)
        {
            // Make a copy to minimize locking overhead
            Dictionary<string, Dictionary<string, ImageObject>> tempHash = new Dictionary<string, Dictionary<string, ImageObject>>();

            lock (tsLock)
            {
                if (url != null && hashImageObject.ContainsKey(url.category))
                {
                    // The requested category is copied first; the other categories are added only
                    // if not already present.
                    tempHash.Add(url.category, new Dictionary<string, ImageObject>(hashImageObject[url.category]));
                }
                foreach (var item in hashImageObject)
                {
                    if (tempHash.ContainsKey(item.Key) == false)
                        tempHash.Add(item.Key, new Dictionary<string, ImageObject>(item.Value));
                }
            }

            long freeFoeme = 0;
            foreach (KeyValuePair<string, Dictionary<string, ImageObject>> pair in tempHash)
            {
                // Limits are read from the static CategoryInfoList, so every key in the map must
                // be registered there.
                long currentSize = CategoryInfoList[pair.Key].CurrentSize;
                int maxSize = CategoryInfoList[pair.Key].MaxSize;
                FSLogger.DebugC("%s1, %d1 / %d2", pair.Key, currentSize, maxSize);
                if (maxSize == FSDownloadManager.UNLIMITED)
                {
                    continue;
                }
                if (currentSize < maxSize && url == null)
                {
                    continue;
                }

                // Example: a limit of 1000 and a total of 1200, with entries of sequence 3 (150
                // bytes), 0 (100) and 7 (300). Sorted, the order is 0, 3, 7. Removing the first
                // entry brings the total to 1100, and removing the second brings it to 950, which
                // is below 1000, so the method returns.
                List<ImageObject> items = new List<ImageObject>();
                foreach (KeyValuePair<string, ImageObject> subpair in pair.Value)
                {
                    subpair.Value.key = subpair.Key;
                    items.Add(subpair.Value);
                }

                // Sorting by sequence in ascending order
                items.Sort((ImageObject a, ImageObject b) =>
                {
                    if (a.sequence < b.sequence)
                    {
                        return -1;
                    }
                    else if (a.sequence > b.sequence)
                    {
                        return 1;
                    }
                    return 0;
                });

                try
                {
                    foreach (var item in items)
                    {
                        FSLogger.DebugC("Second Status - %s1, %d1 / %s2 / %s3/ %d2/ current size :%d3 ",
                            pair.Key, item.sequence, item.key, item.uri, item.size, currentSize);

                        // Only an actual file deletion counts. The local currentSize and the freed
                        // bytes use the size stored in the entry, not a fresh file length.
                        if (RemoveImage(item.key, pair.Key) == true)
                        {
                            currentSize -= item.size;
                            freeFoeme += item.size;

                            // On Eden profiles, sets the memory-full config flag the first time an
                            // IMAGE_PATH image with a nonzero sequence is evicted, that is, one
                            // stamped since the list was loaded.
                            if (deleteStarted == false && item.sequence > 0)
                            {
                                if (FSSystemProperty.IsEdenProfile == true && pair.Key == IMAGE_PATH)
                                {
                                    deleteStarted = true;
                                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.FsdmMemoryFull, 1);
                                }
                            }
                        }

                        if (url != null)
                        {
                            FSLogger.DebugC("%d1 / %d2", freeFoeme, needSize);
                            // freeFoeme accumulates across categories, so bytes freed from an
                            // earlier category count toward needSize.
                            if (freeFoeme >= needSize)
                                return;
                        }
                        else if (currentSize < maxSize)
                        {
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }
        /// <summary>
        /// Runs the orphan sweep on a parallel task and stops the timer, so the sweep happens once.
        /// </summary>
        private void OnTimer(object sender, ElapsedEventArgs e)
        {
            FSParallelThread.Task((t) =>
            {
                try
                {
                    using (new CheckTime("FSDownloadManager::RemoveUnnecessaryImage"))
                    {
                        RemoveUnnecessaryImage();
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return null;
            }
            , waitMs: 5000
            , syncflag: false);

            timer.Stop();
        }

        /// <summary>
        /// Deletes files in each category directory that no cached entry points at. The set of
        /// known paths grows across categories, so a file is kept if its path appears as the uri of
        /// an entry in any category processed so far. Matching is by exact string against the paths
        /// Directory.GetFiles builds from the category key. A failure in one category is logged,
        /// and the next category is still tried.
        /// </summary>
        private void RemoveUnnecessaryImage()
        {
            // Make a copy to minimize locking overhead
            Dictionary<string, Dictionary<string, ImageObject>> tempHash = new Dictionary<string, Dictionary<string, ImageObject>>();

            lock (tsLock)
            {
                foreach (var pair in hashImageObject)
                {
                    Dictionary<string, ImageObject> items = new Dictionary<string, ImageObject>(pair.Value);
                    tempHash.Add(pair.Key, items);
                }
            }

            List<string> list = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, ImageObject>> pair in tempHash)
            {
                foreach (var sub in pair.Value)
                {
                    list.Add(sub.Value.uri);
                }

                try
                {
                    string[] files = Directory.GetFiles(pair.Key, "*");
                    foreach (string file in files)
                    {
                        if (list.Contains(file) == false)
                        {
                            FileInfo f = new FileInfo(file);
                            if (f.Exists == true)
                            {
                                f.Delete();
                                FSLogger.ErrorC("Delete Image : %s1", file);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// If the URL is already being downloaded, records the listener for CbResult to call and
        /// returns true. Otherwise it marks the URL as in flight with a null list and returns
        /// false, telling the caller to start the download. Only CbResult removes the marker.
        /// </summary>
        private bool CheckDownloading(FSDownloadManager.FSUrl url, FSListener listener)
        {
            lock (downloadingLock)
            {
                if (downloading.ContainsKey(url.srcUrl) == true)
                {
                    FSLogger.DebugC("STEP1");
                    if (downloading[url.srcUrl] == null)
                    {
                        downloading[url.srcUrl] = new List<RequestInfo>();
                        downloading[url.srcUrl].Add(new RequestInfo(url, listener));
                    }
                    else
                    {
                        downloading[url.srcUrl].Add(new RequestInfo(url, listener));
                    }
                    FSLogger.DebugC("RequestDownloadImage same image:%s1", url.srcUrl);
                    return true;
                }
                downloading.Add(url.srcUrl, null);
            }

            FSLogger.DebugC("CheckDownloading return false :%s1", url.srcUrl);
            return false;
        }
        /// <summary>
        /// Cache map from category directory to source URL to entry. It is guarded by tsLock, saved
        /// by CbSaveList and restored by LoadList.
        /// </summary>
        private Dictionary<string, Dictionary<string, ImageObject>> hashImageObject = new Dictionary<string, Dictionary<string, ImageObject>>();
        /// <summary>
        /// URLs in flight; a null value means no extra requester has joined yet. Guarded by
        /// downloadingLock.
        /// </summary>
        private Dictionary<string, List<RequestInfo>> downloading = new Dictionary<string, List<RequestInfo>>();
    }
}
