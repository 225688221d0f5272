/*
 * Holds an ordered list of app ids mirrored in a text file under DB.PATH_DATA, one id per line.
 * LoadApps rebuilds the list from the file, and SetAppList writes the file and replaces the list
 * in one step. Save batches writes: the first call while clean marks the cache dirty and queues
 * SaveLater through FSEventManager. SaveLater rewrites the whole file and clears the flag.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class LayerCache : Cache
    {
        protected string filename = null;
        protected List<string> applist = new List<string>();
        /// <summary>
        /// A value of 1 makes Save batch writes through queued events, and any other value writes
        /// at once.
        /// </summary>
        readonly static int CONFIG_IMPROVE_SAVE_PERFORMANCE = 1;
        /// <summary>
        /// Set once a deferred save is queued, and cleared by SaveLater.
        /// </summary>
        bool dirty = false;

        public LayerCache()
        {
        }

        ~LayerCache()
        {
            applist = null;
        }

        public void LoadApps()
        {
            FSLogger.DebugC("LoadApps");
            // If reading fails partway, the error is logged and the list keeps the lines read so
            // far.
            applist.Clear();
            try
            {
                using (FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + filename))
                {
                    while (!sr.EndOfStream())
                    {
                        string sTempId = sr.ReadLine();
                        applist.Add(sTempId);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
            FSLogger.DebugC("COUNT: %d1", applist.Count);
        }

        /// <summary>
        /// Returns a copy, so callers can iterate it while the cache changes.
        /// </summary>
        public List<string> Components()
        {
            return new List<string>(applist);
        }

        /// <summary>
        /// The file is rewritten before applist is replaced, so the file and the list hold the same
        /// ids.
        /// </summary>
        public void SetAppList(string[] apps)
        {
            FSLogger.DebugC("SetAppList");

            List<string> tmp = new List<string>();

            using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + filename))
            {
                applist.Clear();
                foreach (string app in apps)
                {
                    sw.WriteLine(app);
                    tmp.Add(app);
                }
            }
            applist = tmp;

            FSLogger.DebugC("SetAppList Size:%d1", applist.Count);
        }

        static void OnSaveOnMainThread(FSEventManager.Object obj)
        {
            LayerCache cache = (LayerCache)obj.userdata;
            cache.SaveLater();
        }

        public void Save()
        {
            if (CONFIG_IMPROVE_SAVE_PERFORMANCE == 1)
            {
                FSLogger.DebugC("Dirty flag:%s1", dirty ? "T" : "F");
                // Further calls while dirty queue nothing, since a pending SaveLater will write
                // the current list.
                if (!dirty)
                {
                    dirty = true;
                    // Two events are queued, one at high and one at normal priority, and each runs
                    // SaveLater.
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this), FSEventManager.Priority.HIGH);
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this), FSEventManager.Priority.NORMAL);
                }
            }
            else
            {
                SaveLater();
            }
        }

        void SaveLater()
        {
            // The flag is cleared before writing, so a Save made after this point queues a new
            // write.
            dirty = false;
            FSLogger.DebugC("Save");
            try
            {
                using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + filename))
                {
                    FSLogger.DebugC("UpdateAppList --- BEGIN");
                    foreach (string item in applist)
                    {
                        FSLogger.DebugC("APP       : %s1", item);
                        sw.WriteLine(item);
                    }
                    FSLogger.DebugC("UpdateAppList --- END");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
