/*
 * Keeps small string-to-string caches, each stored on disk as one JSON line, and also defines
 * channel-type labels and a vconf settings holder. CBLocalStorage and DebugStorageManager are
 * eagerly created singletons over static dictionaries. Their public accessors call Init on first
 * use, which loads the file, creates it if absent, and rewrites it as empty when the first line is
 * empty or cannot be read. Every write serializes the whole dictionary at once.
 * LayoutDebuggingManager only reads: it loads a file when constructed or when Init gets a path,
 * and keeps its previous data if that read fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    /// <summary>
    /// The labels are static readonly strings, not const, so they cannot be used as switch case
    /// labels.
    /// </summary>
    internal class SourceType
    {
        public static readonly string CHANNEL_TYPE_RF = "RF";
        public static readonly string CHANNEL_TYPE_MBR = "MBR";
        public static readonly string CHANNEL_TYPE_IP = "IP";
    }

    internal class VconfInfo
    {
        public string vconfString;
        public DeviceInfo.VconfGetType type;
        public object value;
        public OnVconfChanged onChanged;
        public Tizen.TV.System.Vconf.VconfCallBack onProcess;

        /// <summary>
        /// Only type is required; the key defaults to an empty string and the value and both
        /// callbacks default to null, so holders built without them carry null callbacks.
        /// </summary>
        public VconfInfo(DeviceInfo.VconfGetType type, string vconfString = "", Tizen.TV.System.Vconf.VconfCallBack onProcess = null,
                         object value = null, OnVconfChanged onChanged = null)
        {
            this.type = type;
            this.value = value;
            this.onChanged = onChanged;
            this.vconfString = vconfString;
            this.onProcess = onProcess;
        }
    }

    public class CBLocalStorage
    {
        /// <summary>
        /// Created eagerly during type initialization; all state is static, so every caller shares
        /// one dictionary and one file.
        /// </summary>
        private static CBLocalStorage instance = new CBLocalStorage();
        /// <summary>
        /// No separator is inserted, so the final path depends on whether the base path already
        /// ends with one.
        /// </summary>
        private static string FILE_PATH = DB.PATH_DATA + ".ContentsBrowserCache";
        /// <summary>
        /// Lazily substitutes an empty dictionary whenever the backing field is null, for example
        /// after the parser returns null, so callers going through this property never see null.
        /// </summary>
        private static Dictionary<string, string> cacheData
        {
            get
            {
                if (cacheDataValue == null)
                {
                    cacheDataValue = new Dictionary<string, string>();
                }
                return cacheDataValue;
            }
            set
            {
                cacheDataValue = value;
            }
        }

        static Dictionary<string, string> cacheDataValue;

        /// <summary>
        /// Set by Init; public accessors call Init on first use. Calling Init again rereads the
        /// file and replaces in-memory entries that were never written.
        /// </summary>
        private static bool isInit = false;

        public static CBLocalStorage Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// init the manager of the cache,enable the functions of cache.
        /// </summary>
        public void Init()
        {
            // Set before reading, so a failed read, which resets the cache to empty, still counts
            // as initialized and is not retried.
            isInit = true;
            ReadCache();
        }

        /// <summary>
        /// Set a key-value pair to local cache file.
        /// </summary>
        /// <param name="key">The key for the pair</param>
        /// <param name="value">The value of the pair</param>
        /// <param name="needToWriteCacheDirectly">Need to write cache file now; otherwise call WriteCache method later</param>
        public void SetItem(string key, string value, bool needToWriteCacheDirectly = true)
        {
            if (!isInit)
            {
                Init();
            }
            // A null key makes the dictionary throw ArgumentNullException; it is not caught here.
            if (cacheData.ContainsKey(key))
            {
                cacheData[key] = value;
            }
            else
            {
                cacheData.Add(key, value);
            }
            FSLogger.InfoC("[CBHome] key  =  %s1 value = %s2 , direct = %s3", key, value, needToWriteCacheDirectly.ToString());
            // With false, the change lives only in memory until a later WriteCache, ClearCache or
            // SetItem with true writes the whole dictionary, or until a repeated Init overwrites
            // it from disk.
            if (needToWriteCacheDirectly)
            {
                // The key only appears in the log; the entire dictionary is serialized, not just
                // this entry.
                WriteCache(key);
            }
        }

        /// <summary>
        /// Tell if cache data contains a key.
        /// </summary>
        /// <param name="key">The key for checking</param>
        public bool ContainsKey(string key)
        {
            if (!isInit)
            {
                Init();
            }
            if (cacheData.ContainsKey(key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the value of a key from local cache file.
        /// </summary>
        /// <param name="key">The key for the pair</param>
        /// <returns>Returns the value of the key.</returns>
        public string GetItem(string key)
        {
            if (!isInit)
            {
                Init();
            }
            // A missing key and a stored empty string both return "", so callers who must tell
            // them apart use ContainsKey first.
            if (!cacheData.ContainsKey(key))
            {
                FSLogger.ErrorC("[CBHome] key not exist!!! key = %s1", key);
                return "";
            }
            return cacheData[key];
        }

        /// <summary>
        /// clear all cache data
        /// </summary>
        public void ClearCache()
        {
            FSLogger.InfoC("[CBHome] clear cache !!!");
            // No Init call here, so the next accessor still runs Init, which rereads the file just
            // written and gets back the empty dictionary.
            cacheData = new Dictionary<string, string>();
            WriteCache();
        }

        /// <summary>
        /// Write cache data to disk file.
        /// </summary>
        public void WriteCache(string key = "")
        {
            FSLogger.InfoC("[CBHome] WriteCache function in - key = %s1", key);
            try
            {
                // ReadCache reads only the first line, so the serialized dictionary has to stay on
                // a single line.
                using (FSStreamWriter writer = new FSStreamWriter(FILE_PATH))
                {
                    if (cacheData == null)
                    {
                        FSLogger.ErrorC("[CBHome] FATAL ERROR!!!!! cacheData is null!!!!!");
                        return;
                    }
                    string cacheString = JsonMapper.ToJson(cacheData);
                    writer.WriteLine(cacheString);
                }
            }
            catch (Exception e)
            {
                // Write failures are logged and swallowed; the in-memory data stays current while
                // the file may be stale.
                FSLogger.ErrorC("[CBHome] write cache error message = %s1", e.Message);
            }
            FSLogger.InfoC("[CBHome] WriteCache function out- key = %s1", key);
        }

        /// <summary>
        /// Reset cache data and disk file to empty.
        /// </summary>
        private void ResetCache()
        {
            // Called when the file's first line is empty or reading or parsing throws; it discards
            // all entries and writes the empty dictionary back.
            FSLogger.InfoC("[CBHome] An unexpected error occurs!!! reset cache file to empty!!!");
            cacheData = new Dictionary<string, string>();
            WriteCache();
        }

        /// <summary>
        /// Read cache data from disk file.
        /// </summary>
        private void ReadCache()
        {
            FSLogger.InfoC("[CBHome] ReadCache function in");
            if (!FSFile.Exists(FILE_PATH))
            {
                FSLogger.InfoC("[CBHome] cache file not exist");
                // Creates the file from the current contents, which are empty on a first Init, so
                // the reader below can open it; if this write fails, opening throws and the catch
                // resets the cache.
                WriteCache();
            }
            bool dataIsNull = false;
            try
            {
                using (var reader = new FSStreamReader(FILE_PATH))
                {
                    string data = reader.ReadLine();
                    if (!string.IsNullOrEmpty(data))
                    {
                        // A successful parse replaces the whole dictionary.
                        cacheData = JsonMapper.ToObject<Dictionary<string, string>>(data);
                    }
                    else
                    {
                        FSLogger.ErrorC("[CBHome] data is null!");
                        dataIsNull = true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] read cache error message = %s1", e.Message);
                // The using block sits inside the try, so the reader is already closed when
                // ResetCache rewrites the same file.
                ResetCache();
            }
            // Deferred until after the using block so the reader has released the file before
            // ResetCache writes to it.
            if (dataIsNull)
            {
                ResetCache();
            }
            FSLogger.InfoC("[CBHome] ReadCache function out");
        }

    }

    /// <summary>
    /// Same read and reset flow as CBLocalStorage, but through System.IO directly. Every change is
    /// written at once, contents are logged, and the field has no lazy empty-dictionary getter.
    /// </summary>
    public class DebugStorageManager
    {
        private static DebugStorageManager instance = new DebugStorageManager();
        private static string FILE_PATH = CommonDefines.DEBUG_CACHEDATA_BASE_PATH + "ContentsBrowserDebugCache";
        private static Dictionary<string, string> cacheData = new Dictionary<string, string>();

        private static bool isInit = false;

        public static DebugStorageManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Rewrites the entire file on each call; SetDebugInfo merges many pairs with a single
        /// write.
        /// </summary>
        public void SetItem(string key, string value)
        {
            if (!isInit)
            {
                Init();
            }
            if (cacheData.ContainsKey(key))
            {
                cacheData[key] = value;
            }
            else
            {
                cacheData.Add(key, value);
            }
            WriteCache();
        }

        /// <summary>
        /// init the manager of the cache,enable the functions of cache.
        /// </summary>
        public void Init()
        {
            FSLogger.InfoC("[CBHome]");
            isInit = true;
            ReadCache();
        }

        /// <summary>
        /// Get the value of a key from local cache file.
        /// </summary>
        /// <param name="key">The key for the pair</param>
        /// <returns>Returns the value of the key.</returns>
        public string GetItem(string key)
        {
            if (!isInit)
            {
                Init();
            }
            if (!cacheData.ContainsKey(key))
            {
                FSLogger.ErrorC("[CBHome] key not exist!!! key = %s1", key);
                return "";
            }
            return cacheData[key];
        }

        /// <summary>
        /// Write cache data to disk file.
        /// </summary>
        private void WriteCache()
        {
            FSLogger.InfoC("[CBHome] WriteCache function in");
            try
            {
                // StreamWriter with a path creates or truncates the file; a missing directory
                // throws, which the catch below logs.
                using (StreamWriter writer = new StreamWriter(FILE_PATH))
                {
                    if (cacheData == null)
                    {
                        FSLogger.ErrorC("[CBHome] FATAL ERROR!!!!! cacheData is null!!!!!");
                        return;
                    }
                    string cacheString = JsonMapper.ToJson(cacheData);
                    FSLogger.InfoC("[CBHome] data = %s1", cacheString);
                    writer.WriteLine(cacheString);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] write cache error message = %s1", e.Message);
            }
            FSLogger.InfoC("[CBHome] WriteCache function out");
        }

        /// <summary>
        /// Read cache data from disk file.
        /// </summary>
        private void ReadCache()
        {
            FSLogger.InfoC("[CBHome] ReadCache function in");
            // File.Exists also returns false for an invalid path or one that cannot be accessed,
            // and WriteCache then tries to create it.
            if (!File.Exists(FILE_PATH))
            {
                FSLogger.ErrorC("[CBHome] cache file not exist");
                WriteCache();
            }
            bool dataIsNull = false;
            try
            {
                using (var reader = new StreamReader(FILE_PATH))
                {
                    string data = reader.ReadLine();
                    if (!string.IsNullOrEmpty(data))
                    {
                        cacheData = JsonMapper.ToObject<Dictionary<string, string>>(data);
                        if (cacheData != null) 
                        { 
                            foreach (var item in cacheData)
                            {
                                FSLogger.InfoC("[CBHome] Key: %s1, Value: %s2", item.Key, item.Value);
                            }
                        }
                    }
                    else
                    {
                        FSLogger.ErrorC("[CBHome] data is null!");
                        dataIsNull = true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] read cache error message = %s1", e.Message);
                // As in CBLocalStorage, the reader is closed before the reset rewrites the file.
                ResetCache();
            }
            if (dataIsNull)
            {
                ResetCache();
            }
            FSLogger.InfoC("[CBHome] ReadCache function out");
        }

        /// <summary>
        /// Reset cache data and disk file to empty.
        /// </summary>
        private void ResetCache()
        {
            FSLogger.InfoC("[CBHome] An unexpected error occurs!!! reset cache file to empty!!!");
            cacheData = new Dictionary<string, string>();
            WriteCache();
        }

        /// <summary>
        /// high frequency calling of the function(SetItem) may cause system error
        /// </summary>
        public void SetDebugInfo(Dictionary<string, string> debuginfo)
        {
            if (!isInit)
            {
                Init();
            }
            try
            {
                // Example: cache {a:1} merged with {a:2, b:3} becomes {a:2, b:3}, written once. An
                // exception midway leaves earlier pairs in memory but skips the write.
                foreach (var item in debuginfo)
                {
                    FSLogger.InfoC("[CBHome] Key: %s1, Value: %s2", item.Key, item.Value);
                    if (cacheData.ContainsKey(item.Key))
                    {
                        cacheData[item.Key] = item.Value;
                    }
                    else
                    {
                        cacheData.Add(item.Key, item.Value);
                    }
                }
                WriteCache();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }


        /// <summary>
        /// Checks any given path, not this manager's file; File.Exists returns false rather than
        /// throwing for null or invalid paths.
        /// </summary>
        public bool CheckFileExist(string filePath)
        {
            return File.Exists(filePath);
        }
    }

    public class LayoutDebuggingManager
    {
        /// <summary>
        /// Declared before instance, so it is initialized first and the constructor's read can
        /// replace it. It is static while FILE_PATH and isInit belong to each instance, so every
        /// instance shares and overwrites one dictionary.
        /// </summary>
        private static Dictionary<string, string> cacheData123 = new Dictionary<string, string>();

        /// <summary>
        /// Building this instance runs the constructor, so the first use of the class triggers a
        /// file read.
        /// </summary>
        private static LayoutDebuggingManager instance = new LayoutDebuggingManager();
        private string SHARE_DEBUGGING_FILE = CommonDefines.HOME_LAYOUT_DEBUGGING_FILE_PATH;
        private string FILE_PATH = "";

        private bool isInit;

        public static LayoutDebuggingManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Loads the default shared file at construction, so isInit is already true before any
        /// GetItem call.
        /// </summary>
        public LayoutDebuggingManager()
        {
            Init();
        }

        public void Init(string filePath="")
        {
            FSLogger.InfoC("[CBHome] LayoutDebuggingManager ");
            isInit = true;

            // A null or empty path selects the shared default file; Init(somePath) switches this
            // instance to somePath and rereads.
            if (string.IsNullOrEmpty(filePath))
            {
                FILE_PATH = SHARE_DEBUGGING_FILE;
            }
            else
            {
                FILE_PATH = filePath;
            }
            ReadCache();
        }

        /// <summary>
        /// Get the value of a key from local cache file.
        /// </summary>
        /// <param name="key">The key for the pair</param>
        /// <returns>Returns the value of the key.</returns>
        public string GetItem(string key)
        {
            if (!isInit)
            {
                Init();
            }
            if (!cacheData123.ContainsKey(key))
            {
                // Unlike the other managers, a missing key is not logged.
                return "";
            }
            return cacheData123[key];
        }

        private void ReadCache()
        {
            FSLogger.InfoC("[CBHome] LayoutDebuggingManager ReadCache function in");
            try
            {
                // There is no existence check; a missing file throws, the catch logs it, and the
                // previously loaded dictionary is kept.
                using (var reader = new StreamReader(FILE_PATH))
                {
                    string data = reader.ReadLine();
                    if (!string.IsNullOrEmpty(data))
                    {
                        cacheData123 = JsonMapper.ToObject<Dictionary<string, string>>(data);
                        if (cacheData123 != null)
                        {
                            foreach (var item in cacheData123)
                            {
                                FSLogger.InfoC("[CBHome] Key: %s1, Value: %s2", item.Key, item.Value);
                            }
                        }
                    }
                    else
                    {
                        // An empty first line leaves the existing data unchanged, and this class
                        // never writes the file back.
                        FSLogger.ErrorC("[CBHome] data is null!");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] read cache error message = %s1", e.Message);
            }
            FSLogger.InfoC("[CBHome] ReadCache function out");
        }
    }
}
