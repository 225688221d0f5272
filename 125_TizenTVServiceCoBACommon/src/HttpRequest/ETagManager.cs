/*
 * Caches HTTP response bodies on disk under a caller-supplied cache key, so a caller can send back
 * the stored ETag and reuse the stored body. An in-memory map from cache key to ETag and use
 * count, guarded by cacheLock, decides which Deflate-compressed file holds each body. That file is
 * named after the ETag, or after the key with '/' turned into '.' when the ETag is empty.
 * UpdateResponseCache records a new or changed ETag, evicts the least-used other entry once more
 * than 50 keys are held, writes the body, then saves the whole map as JSON to an index file.
 * Initialize, run from the constructor, rebuilds the map from that index and deletes cache files
 * the index does not list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

using Newtonsoft.Json;



namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// Response cache keyed by ETag instead of using LastModified.
    /// </summary>
    class ETagManager : Singleton<ETagManager>
    {
        /// <summary>
        /// cache file directory
        /// </summary>
        private const string FOLDER = "ETagCache/";

        /// <summary>
        /// cache file perfix
        /// </summary>
        private const string PREFIX = ".ETagCache.";

        /// <summary>
        /// cache index file name
        /// </summary>
        private const string INDEX = ".ETagCacheIndex";

        /// <summary>
        /// max diskCache size
        /// </summary>
        private const int MAX_CACHE = 50;

        /// <summary>
        /// Static lock for the index file. When both locks are held, cacheLock is taken first,
        /// because UpdateResponseCache calls UpdateIndex inside cacheLock. Initialize never holds
        /// both at once, so the order cannot invert.
        /// </summary>
        private static object indexFileLock = new object();            // Lock for index file

        /// <summary>
        /// path of cache file directory
        /// </summary>
        private string CACHE_FOLDER_PATH {
            // Ends with '/', so CACHE_PATH can be formed by plain concatenation and gives the same
            // text as the paths Directory.GetFiles returns for this folder in Initialize.
            get { return DATA_PATH + FOLDER; }
        }

        /// <summary>
        /// path of cache file
        /// </summary>
        private string CACHE_PATH {
            // A file-name prefix, not a folder: a cache file's full path is this plus the file
            // name, so ETag "abc" gives "ETagCache/.ETagCache.abc" under the data directory.
            get { return CACHE_FOLDER_PATH + PREFIX; }
        }

        /// <summary>
        /// path of cache index file
        /// </summary>
        private string CACHE_INDEX_PATH {
            // The index sits in the data directory beside the cache folder, not inside it, so the
            // file scan in Initialize never lists it.
            get { return DATA_PATH + INDEX; }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so Initialize already sees this
        /// value. With no current application it is null, and concatenation treats null as empty,
        /// so every path above becomes relative.
        /// </summary>
        private string DATA_PATH = Tizen.Applications.Application.Current?.DirectoryInfo.Data;
        /// <summary>
        /// Serialized whole as the index, so eTag and useCount survive a restart. Use counts raised
        /// by reads are persisted only at the next index write.
        /// </summary>
        private Dictionary<string, CacheInfo> cacheList = new Dictionary<string, CacheInfo>();
        /// <summary>
        /// Monitor locks are reentrant, so GetCacheFileName and UpdateIndex can lock this again
        /// while UpdateResponseCache holds it.
        /// </summary>
        private object cacheLock = new object();

        private ETagManager()
        {
            Initialize();
        }

        ~ETagManager()
        {
        }

        /// <summary>
        /// Response data cache info
        /// </summary>
        private class CacheInfo
        {
            /// <summary>
            /// tag from server
            /// </summary>
            public string eTag;

            /// <summary>
            /// number of used
            /// </summary>
            public int useCount = 0;

            /// <summary>
            /// normal constructor
            /// </summary>
            public CacheInfo() { }
        }

        /// <summary>
        /// get local cache tag 
        /// </summary>
        /// <param name="cachekey"></param>
        /// <param name="eTag"></param>
        /// <returns></returns>
        public bool GetETag(string cachekey, out string eTag)
        {
            // Assigned first so the out parameter is set on every path. When the entry exists but
            // its file is gone, the false return still leaves the stored ETag here.
            eTag = "";

            lock (cacheLock)
            {
                // Nothing is added on a miss, so an unknown key leaves the map unchanged.
                if (cacheList.ContainsKey(cachekey))
                {
                    eTag = cacheList[cachekey].eTag;
                    if (string.IsNullOrEmpty(eTag))
                    {
                        FSLogger.InfoC("[%s1] Get eTag fail!", cachekey);
                        return false;
                    }

                    // Checks the ETag-named file directly, and the empty-ETag case was rejected
                    // above, so the key-based fallback name is never used here. A name with
                    // separators counts as a miss and drops the entry.
                    if (IsValidCacheFileName(eTag) && File.Exists(CACHE_PATH + eTag))
                    {
                        // A hit counts as a use, which shields this key from eviction in
                        // UpdateResponseCache.
                        cacheList[cachekey].useCount++;
                        FSLogger.InfoC("[%s1] Get eTag success --> %s2", cachekey, eTag);
                        return true;
                    }
                    else
                    {
                        // Invalid cachekey. so remove key 
                        FSLogger.InfoC("[%s1] Cache file not exist! remove cache key", cachekey);
                        // Once the key is dropped, the next UpdateResponseCache for it takes the
                        // new-entry path and rewrites the file.
                        cacheList.Remove(cachekey);
                    }
                }
            }

            FSLogger.InfoC("[%s1] Get eTag fail!", cachekey);
            return false;
        }

        /// <summary>
        /// get response body string
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool GetResponseBody(string cacheKey, out string response)
        {
            // LoadCache returns "" for an unknown key, a rejected name, a missing file (which also
            // drops the key) or any read error, so each of these gives false here.
            response = LoadCache(cacheKey);
            if (string.IsNullOrEmpty(response))
            {
                FSLogger.InfoC("[%s1] Get response body fail!", cacheKey);
                return false;
            }

            FSLogger.InfoC("[%s1] Get response body success!", cacheKey);
            lock (cacheLock)
            {
                // Another thread may have removed the key between LoadCache and this lock.
                CacheInfo cacheInfo;
                if (cacheList.TryGetValue(cacheKey, out cacheInfo))
                {
                    cacheInfo.useCount++;
                }
            }

            return true;
        }

        /// <summary>
        /// Update disk cache
        /// </summary>
        /// <param name="cachekey">The hex string to server</param>
        /// <param name="eTag">The eTag from server</param>
        /// <param name="responseData">response string body</param>
        /// <returns></returns>
        public void UpdateResponseCache(string cachekey, string eTag, string responseData)
        {
            FSLogger.DebugC("[%s1]", cachekey);

            bool update = false;

            lock (cacheLock)
            {
                if (cacheList.ContainsKey(cachekey) == false)
                {
                    // A new key is always written.
                    update = true;

                    CacheInfo cacheInfo = new CacheInfo();
                    cacheInfo.eTag = eTag;
                    cacheList.Add(cachekey, cacheInfo);
                }
                else if ((cacheList[cachekey].eTag != eTag) || (string.IsNullOrEmpty(eTag)))
                {
                    // Rewritten when the ETag differs, or whenever it is empty, since an empty
                    // ETag cannot show that the body is unchanged. For example, stored "v1" and
                    // incoming "v2" rewrites, while two calls with "v1" write once.
                    update = true;
                    cacheList[cachekey].eTag = eTag;
                }

                // Runs after the insert, so the new key is counted. With 50 keys held, adding a
                // 51st makes Count 51 and removes exactly one other entry, bringing it back to 50.
                if (cacheList.Count > MAX_CACHE)
                {
                    // delete cache file which is opened at least
                    string cacheKeyToDelete = "";
                    // -1 means no candidate yet; use counts start at 0 and only grow.
                    int cacheUseCount = -1;
                    foreach (KeyValuePair<string, CacheInfo> it in cacheList)
                    {
                        // The key being updated is never its own victim, even though a fresh entry
                        // has the lowest count, 0.
                        if (string.Equals(it.Key, cachekey))
                        {
                            continue;
                        }

                        // Strict '>' keeps the first of equal minimums in enumeration order, so
                        // counts 2, 0, 0 pick the first 0.
                        if (cacheUseCount == -1 || cacheUseCount > it.Value.useCount)
                        {
                            cacheKeyToDelete = it.Key;
                            cacheUseCount = it.Value.useCount;
                        }

                        // Zero is the lowest possible count, so no later entry can beat it.
                        if (cacheUseCount == 0)
                        {
                            break;
                        }
                    }

                    // The map entry is dropped even if no file name can be formed; a file left
                    // behind is no longer indexed and is deleted at the next start-up.
                    RemoveCacheFile(cacheKeyToDelete);
                    cacheList.Remove(cacheKeyToDelete);
                }

                if (update)
                {
                    FSLogger.InfoC("Update. cachekey: %s1, eTag: %s2", cachekey, eTag);

                    // The file is named by the current ETag (or the converted key), so a changed
                    // ETag writes a new file rather than the old one.
                    bool saveSuccess = SaveCacheFile(cachekey, eTag, responseData);
                    if(saveSuccess == false)
                    { 
                        FSLogger.ErrorC("Failed to update. cachekey: %s1, eTag: %s2 ", cachekey, eTag);

                        // remove cache option if file isn't exist
                        string fileName;
                        // The entry is kept if a file of that name still exists, so GetETag can
                        // still serve it; otherwise it is dropped so the map points at no missing
                        // file.
                        if (GetCacheFileName(cachekey, out fileName) && !File.Exists(CACHE_PATH + fileName))
                        {
                            cacheList.Remove(cachekey);
                        }
                    }
                    // Runs only when update is set. An eviction normally follows an add, which
                    // sets it, so the evicted key also leaves the index.
                    UpdateIndex();
                }
            }
        }

        /// <summary>
        /// Get cache file name. The return value will be eTag from server.
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool GetCacheFileName(string cacheKey, out string fileName)
        {
            fileName = "";
            lock (cacheLock)
            {
                if (cacheList.ContainsKey(cacheKey))
                {
                    CacheInfo cacheInfo;
                    if (cacheList.TryGetValue(cacheKey, out cacheInfo))
                    {
                        fileName = cacheInfo.eTag;
                        if (string.IsNullOrEmpty(fileName))
                        {
                            // Fallback for entries without an ETag: key "api/v1/list" becomes
                            // "api.v1.list". Initialize uses the same rule to match index entries
                            // to files.
                            fileName = cacheKey.Replace('/', '.');
                        }
                    }
                }
            }

            FSLogger.InfoC("fileName: %s1", fileName);

            // Rejects names with directory separators or invalid characters. A server ETag such as
            // "../x" therefore fails, and no path is built from it.
            if (!IsValidCacheFileName(fileName))
            {
                FSLogger.ErrorC("Invalid cache file name: %s1", fileName);
                fileName = "";
                return false;
            }

            // Empty names pass the check above, so this returns false for unknown keys.
            return !string.IsNullOrEmpty(fileName);
        }

        /// <summary>
        /// Check that a cache file name is a single file name without directory parts.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static bool IsValidCacheFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                // Empty counts as valid; GetETag and GetCacheFileName test emptiness themselves.
                return true;
            }

            return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && fileName.IndexOf(Path.DirectorySeparatorChar) < 0
                && fileName.IndexOf(Path.AltDirectorySeparatorChar) < 0;
        }

        /// <summary>
        /// remove cache file
        /// </summary>
        /// <param name="cacheKey"></param>
        private bool RemoveCacheFile(string cacheKey)
        {
            try
            {
                // An empty key, as when eviction found no victim, yields no file name, so nothing
                // is deleted and false is returned.
                bool gotFileName = GetCacheFileName(cacheKey, out string fileName);
                if (gotFileName)
                {
                    FSLogger.InfoC("Delete %s1%s2", CACHE_PATH, fileName);
                    // File.Delete does not throw when the file is already missing.
                    File.Delete(CACHE_PATH + fileName);
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// save cache file
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <param name="eTag"></param>
        /// <param name="responseData"></param>
        /// <returns></returns>
        private bool SaveCacheFile(string cacheKey, string eTag, string responseData)
        {
            FSLogger.DebugC("SaveCacheFile");

            try
            {
                bool getCacheFileNameSuccess = GetCacheFileName(cacheKey, out string fileName);
                if (getCacheFileNameSuccess)
                {
                    FSLogger.InfoC("CacheFile :  %s1%s2", CACHE_PATH, fileName);

                    // FileMode.Create truncates any existing file of that name, and FileShare.None
                    // makes concurrent loads of it fail during the write. Disposing the writer
                    // flushes the DeflateStream's final block before the file closes.
                    using (FileStream fs = File.Open(CACHE_PATH + fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    using (DeflateStream ds = new DeflateStream(fs, CompressionMode.Compress))
                    using (StreamWriter sw = new StreamWriter(ds))
                        sw.WriteLine(responseData);

                    // WriteLine adds a line terminator that LoadCache returns as part of the text,
                    // so even an empty body reads back non-empty.
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// load cache file
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <returns></returns>
        private string LoadCache(string cacheKey)
        {
            FSLogger.DebugC("LoadCache");

            string responseData = "";

            try
            {
                bool getCacheFileNameSuccess = GetCacheFileName(cacheKey, out string fileName);
                if (getCacheFileNameSuccess)
                {
                    FSLogger.InfoC("CacheFile :  %s1%s2", CACHE_PATH, fileName);
                    // FileShare.Read lets loads overlap each other, but opening fails while a save
                    // holds the file.
                    using (FileStream fs = File.Open(CACHE_PATH + fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (DeflateStream ds = new DeflateStream(fs, CompressionMode.Decompress))
                    using (StreamReader sr = new StreamReader(ds))
                    {
                        responseData = sr.ReadToEnd().ToString();
                    }
                }
            }
            catch(FileNotFoundException fnfe)
            {
                // A missing file means the entry is stale; dropping it makes later GetETag calls
                // report a miss.
                FSLogger.Error(fnfe);
                lock (cacheLock)
                {
                    cacheList.Remove(cacheKey);
                }
                FSLogger.InfoC("[%s1] Cache file not exist! remove cache key", cacheKey);
            }
            catch (Exception e)
            {
                // Other errors, including a corrupt compressed stream, keep the entry and return
                // "".
                FSLogger.Error(e);
            }

            return responseData;
        }

        /// <summary>
        /// initialize
        /// </summary>
        private void Initialize()
        {
            FSLogger.DebugC("Initialize");

            string[] files = null;
            try
            {
                lock (cacheLock)
                {
                    // Cleared before any disk work, so every early return leaves an empty map.
                    cacheList.Clear();
                }

                if (Directory.Exists(CACHE_FOLDER_PATH) == false)
                {
                    FSLogger.DebugC("CreateDirectory: %s1", CACHE_FOLDER_PATH);
                    Directory.CreateDirectory(CACHE_FOLDER_PATH);
                }

                // Only files starting with the prefix are considered; each comes back as the
                // folder path plus the name, the same text as CACHE_PATH plus the name used below.
                files = Directory.GetFiles(CACHE_FOLDER_PATH, PREFIX + "*");
                if (files.Length == 0)
                {
                    lock (indexFileLock)
                    {
                        FSLogger.DebugC("Delete: %s1", CACHE_INDEX_PATH);
                        // With no cache files the index is useless, so the files with suffixes
                        // ".1" and ".2" beside the index path are deleted.
                        File.Delete(CACHE_INDEX_PATH + ".1");
                        File.Delete(CACHE_INDEX_PATH + ".2");
                    }

                    return;
                }

                string cacheIndex = "";
                Dictionary<string, CacheInfo> newList = new Dictionary<string, CacheInfo>();
                lock (indexFileLock)
                {
                    // If reading throws FileNotFoundException, the catch below deletes every
                    // listed cache file and leaves the map empty.
                    using (FSStreamReader sr = new FSStreamReader(CACHE_INDEX_PATH))
                    {
                        cacheIndex = sr.ReadToEnd().ToString();
                        newList = JsonConvert.DeserializeObject<Dictionary<string, CacheInfo>>(cacheIndex);
                    }
                }

                // Deserializing empty text or "null" gives null; files can then not be matched to
                // keys, so all are deleted.
                if (newList == null)
                {
                    FSLogger.DebugC("newList is null");
                    foreach (string fileName in files)
                    {
                        File.Delete(fileName);
                    }
                    return;
                }

                // true if file list is in index
                Dictionary<string, bool> deleteFileNameList = new Dictionary<string, bool>();  // <file_name, bool>
                // Every file starts as unclaimed, and GetFiles lists each path once, so Add sees
                // no duplicates.
                for (int i = 0; i < files.Length; i++)
                {
                    deleteFileNameList.Add(files[i], false);
                }

                lock (cacheLock)
                {
                    cacheList.Clear();
                    foreach (KeyValuePair<string, CacheInfo> it in newList)
                    {
                        // Same name rule as GetCacheFileName, so each entry maps to the file it
                        // was written to.
                        string fileName = (string.IsNullOrEmpty(it.Value.eTag)) ? it.Key.Replace('/', '.') : it.Value.eTag;
                        FSLogger.DebugC("fileName: %s1", fileName);

                        bool isContainFile = false;
                        // Index entries whose file is gone are skipped and never enter the map.
                        if (deleteFileNameList.TryGetValue(CACHE_PATH + fileName, out isContainFile))
                        {
                            cacheList.Add(it.Key, it.Value);
                            deleteFileNameList[CACHE_PATH + fileName] = true;
                        }
                    }
                }

                foreach (KeyValuePair<string, bool> it in deleteFileNameList)
                {
                    // Files no index entry claimed, such as files left under an old ETag or after
                    // eviction, are removed here.
                    if (it.Value == false)
                    {
                        FSLogger.DebugC("Delete %s1", it.Key);
                        File.Delete(it.Key);
                    }
                }
            }
            catch (FileNotFoundException fnfe)
            {
                FSLogger.Error(fnfe);
                if (files != null)
                {
                    foreach (string fileName in files)
                    {
                        File.Delete(fileName);
                    }
                }
                lock (cacheLock)
                {
                    cacheList.Clear();
                }
            }
            catch (Exception ex)
            {
                // Other errors leave the map as it stood: empty, or fully rebuilt if the failure
                // came during the final deletions.
                FSLogger.Error(ex);
            }
        }

        /// <summary>
        /// update cache index
        /// </summary>
        private void UpdateIndex()
        {
            FSLogger.DebugC("UpdateIndex");

            try
            {
                string cacheIndexData = "";
                lock (cacheLock)
                {
                    // The map is snapshotted under its lock; writing the file needs only
                    // indexFileLock.
                    cacheIndexData = JsonConvert.SerializeObject(cacheList);
                }

                lock(indexFileLock)
                { 
                    using (FSStreamWriter sw = new FSStreamWriter(CACHE_INDEX_PATH))
                    {
                        // One JSON object mapping each key to its eTag and useCount, the shape
                        // Initialize deserializes.
                        sw.WriteLine(cacheIndexData);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
