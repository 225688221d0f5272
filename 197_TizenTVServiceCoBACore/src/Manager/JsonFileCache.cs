/*
 * Keeps an in-memory value of a generic type backed by a JSON file under the DB data directory.
 * The constructor reads and deserializes that file at once. UpdateCacheAsync later rebuilds the
 * value on a background thread through the build delegate, writes it back to the file and hands it
 * to the notify delegate. Only one update thread exists at a time, and requests that arrive during
 * a run cause exactly one follow-up run.
 */
using System;
using Newtonsoft.Json;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class JsonFileCache<DataType> where DataType : new()
    {
        public delegate DataType BuildFunc();
        public delegate void NotifyFunc(DataType data);

        private string path = null;
        /// <summary>
        /// Holds the type's default until a load or build yields a non-null value, and a null
        /// result never replaces it.
        /// </summary>
        private DataType data = default(DataType);
        private BuildFunc fn_Build = null;
        private NotifyFunc fn_Notify = null;

        private object autoLock = new object();
        private Thread cacheUpdateThread = null;
        /// <summary>
        /// Set when an update is requested while a thread is running, so several such requests
        /// collapse into a single extra run.
        /// </summary>
        private bool retryUpdateCache = false;

        public JsonFileCache(string fileName, BuildFunc build, NotifyFunc notify)
        {
            path = DB.PATH_DATA + fileName;
            fn_Build = build;
            fn_Notify = notify;
            // Because loading happens here, a readable file makes the data and the first
            // notification available before the constructor returns.
            Load();
        }

        private void Load()
        {
            using (new CheckTime(string.Format("Load [{0}]", path)))
            {
                try
                {
                    string json = null;
                    using (FSStreamReader reader = new FSStreamReader(path))
                    {
                        json = reader.ReadToEnd();
                    }
                    DataType newData = JsonConvert.DeserializeObject<DataType>(json);
                    // A null result keeps the current value and sends no notification, and read or
                    // parse exceptions are logged rather than thrown.
                    if (newData != null)
                    {
                        data = newData;
                        fn_Notify?.Invoke(data);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't load CacheFile. %s1", e.Message);
                }
            }
        }

        private void Save()
        {
            using (new CheckTime(string.Format("Save [{0}]", path)))
            {
                try
                {
                    using (FSStreamWriter writer = new FSStreamWriter(path))
                    {
                        string json = JsonConvert.SerializeObject(data);
                        writer.WriteLine(json);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't save CacheFile. %s1", e.Message);
                }
            }
        }

        private void Sync()
        {
            using (new CheckTime(string.Format("Sync [{0}]", path)))
            {
                try
                {
                    if (fn_Build == null)
                    {
                        return;
                    }
                    DataType newData = fn_Build();
                    if (newData != null)
                    {
                        data = newData;
                        // Saving before notifying means listeners only ever see data that has
                        // already been written, and a build exception skips both steps.
                        Save();
                        fn_Notify?.Invoke(data);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't save CacheFile. %s1", e.Message);
                }
            }
        }

        private void UpdateCacheFunc()
        {
            FSThread.SetName("FSJsonCache");
            Sync();
            // Clearing the reference and checking the flag under the lock that UpdateCacheAsync
            // also takes means a request either sees a running thread and sets the flag, or sees
            // null and starts its own thread. For example, three calls during one Sync lead to
            // just one restart.
            lock (autoLock)
            {
                cacheUpdateThread = null;
                if(retryUpdateCache)
                {
                    FSLogger.InfoC("Restart UpdateCacheThread [%s1]", path);
                    retryUpdateCache = false;
                    cacheUpdateThread = new Thread(UpdateCacheFunc);
                    cacheUpdateThread.IsBackground = true;
                    cacheUpdateThread.Start();
                }
            }
        }

        public void UpdateCacheAsync()
        {
            lock (autoLock)
            {
                if (cacheUpdateThread == null)
                {
                    FSLogger.InfoC("Start UpdateCacheThread [%s1]", path);
                    retryUpdateCache = false;
                    cacheUpdateThread = new Thread(UpdateCacheFunc);
                    cacheUpdateThread.IsBackground = true;
                    cacheUpdateThread.Start();
                }
                else
                {
                    FSLogger.InfoC("UpdateCacheThread is currently running.");
                    retryUpdateCache = true;
                }
            }
        }

        /// <summary>
        /// Returns the current reference without locking, so a background Sync may replace it right
        /// after the call.
        /// </summary>
        public DataType Data()
        {
            return data;
        }
    }
}
