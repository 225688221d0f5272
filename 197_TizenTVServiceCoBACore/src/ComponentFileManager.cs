/*
 * Keeps a per-package list of component assembly paths, which are the files under the package
 * root's "/shared/res/" that match "Comp*.dll", minus any name ending in "ni.dll". The constructor
 * loads the list from a text cache file, and Files answers from that cache when every listed path
 * still exists, or else rescans the folder. Each Files call also queues a background
 * CompareAndSave, which rescans and rewrites the cache file only when a package's list is new or
 * has changed. The dictionary is shared between callers and the background job and is guarded by
 * lock(dic).
 */
namespace Tizen.TV.Service.CoBA.Core
{
    #region Using directives
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Threading;
    using Tizen.Applications;
    using Tizen.TV.Service.CoBA.Common;

    #endregion
    internal class ComponentFileManager : Singleton<ComponentFileManager>
    {
        /// <summary>
        /// Stored under DB.PATH_DATA as repeated records: a package id line, a line holding the
        /// path count, then that many path lines.
        /// </summary>
        private static readonly string FILENAME_CACHE = "componentfile.cache";
        private Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        private List<string> listCache = new List<string>();

        /// <summary>
        /// Guards indexReq, which counts the checks queued by RequestCheck that have not yet
        /// started running.
        /// </summary>
        private object objectReq = new object();
        private int indexReq = 0;

        /// <summary>
        /// Loads the saved cache once, when the single instance is built; if the load fails, the
        /// dictionary stays empty.
        /// </summary>
        private ComponentFileManager()
        {
            FSLogger.Debug("");
            m_Load();
        }

        ~ComponentFileManager()
        {
        }

        public void Finish()
        {
        }

        /// <summary>
        /// Returns a copy, so a caller changing the list cannot alter the cache. Any exception
        /// yields an empty list; for example, if GetPackage fails, resPath stays "" and
        /// Directory.GetFiles("") throws an ArgumentException.
        /// </summary>
        public List<string> Files(string packageId, string path)
        {
            RequestCheck(packageId);
            try
            {
                FSLogger.Debug("Check Files %s1", packageId);
                lock (dic)
                {
                    if (dic.ContainsKey(packageId))
                    {
                        FSLogger.Debug("Found cache %s1", packageId);
                        bool exist = true;
                        foreach (string s in dic[packageId])
                        {
                            if (File.Exists(s) == false)
                            {
                                exist = false;
                                FSLogger.Error("File not exist %s1", s);
                                dic[packageId].Clear();
                                dic.Remove(packageId);
                                // Leaving the loop here is required because the list being
                                // enumerated was just cleared, and the next step of the foreach
                                // would throw.
                                break;
                            }
                        }
                        if (exist)
                        {
                            return new List<string>(dic[packageId]);
                        }
                    }
                    List<string> list = new List<string>();
                    string resPath = "";
                    try
                    {
                        Package package = Tizen.Applications.PackageManager.GetPackage(packageId);
                        resPath = package.RootPath + "/shared/res/";
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                    string[] files = Directory.GetFiles(resPath, "Comp*.dll");
                    foreach (string file in files)
                    {
                        // Any name ending in "ni.dll" is skipped, for example "CompMini.dll" as
                        // well as "Comp.X.ni.dll".
                        if (file.EndsWith("ni.dll"))
                            continue;
                        list.Add(file);
                    }
                    // Add cannot hit a duplicate key, because under this lock the entry was either
                    // absent or was just removed. The new list is not written to disk here; the
                    // queued CompareAndSave writes it.
                    dic.Add(packageId, list);
                    return new List<string>(list);
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Writes the cache file only when an entry was actually removed; an unknown id does
        /// nothing.
        /// </summary>
        public void Delete(string packageId)
        {
            try
            {
                lock (dic)
                {
                    if (dic.ContainsKey(packageId))
                    {
                        dic.Remove(packageId);
                        m_Save();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Parses into a temporary dictionary and swaps it in only after the whole file has been
        /// read. A missing file, a count line that is not a number, or a package id that appears
        /// twice throws, and the current dictionary is then left as it was.
        /// </summary>
        private void m_Load()
        {
            try
            {
                Dictionary<string, List<string>> temp = new Dictionary<string, List<string>>();
                using (CheckTime ct = new CheckTime("m_Load", "m_Load"))
                using (FSStreamReader sreader = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    while (sreader.EndOfStream() == false)
                    {
                        List<string> temp2 = new List<string>();
                        string key = sreader.ReadLine();
                        int count = int.Parse(sreader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        while (count-- != 0)
                        {
                            temp2.Add(sreader.ReadLine());
                        }

                        temp.Add(key, temp2);
                    }
                }
                lock (dic)
                {
                    dic = new Dictionary<string, List<string>>(temp);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't read the ComponentFileManager cache, {0}{1} : {2}", DB.PATH_DATA, FILENAME_CACHE, e.Message);
            }
        }

        /// <summary>
        /// Rewrites the whole file from the dictionary. Callers already hold lock(dic); taking it
        /// again here works because Monitor locks are re-entrant on the same thread.
        /// </summary>
        private void m_Save()
        {
            using (CheckTime ct = new CheckTime("ComponentFileManager Save", "m_Save"))
            {
                try
                {
                    using (FSStreamWriter swtiter = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        lock (dic)
                        {
                            foreach (KeyValuePair<string, List<string>> pair in dic)
                            {
                                swtiter.WriteLine(pair.Key);
                                List<string> list = pair.Value;
                                swtiter.WriteLine(list.Count.ToString());
                                foreach (string s in list)
                                {
                                    swtiter.WriteLine(s);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't write the ComponentFileManager cache, {0}{1} : {2}", DB.PATH_DATA, FILENAME_CACHE, e.Message);
                }
            }
        }

        /// <summary>
        /// Null or empty ids queue nothing. Example: three quick calls raise indexReq to 3. The
        /// first job to run lowers it to 2 and sleeps 30 ms after its comparison, the next sees 1
        /// and also sleeps, and the last sees 0 and does not sleep.
        /// </summary>
        private void RequestCheck(string packageId)
        {
            if (string.IsNullOrEmpty(packageId))
                return;
            lock (objectReq)
            {
                indexReq++;
            }
            FSLazyThread.RegisterJob(
                new DelegateJob((o) =>
                {
                    int count = 0;
                    lock (objectReq)
                    {
                        indexReq--;
                        count = indexReq;
                    }
                    CompareAndSave(packageId);
                    if (count != 0)
                    {
                        global::System.Threading.Thread.Sleep(30);
                    }
                })
            , "ComponentFileManager.RequestCheck", null);
        }

        /// <summary>
        /// Scan errors are only logged and leave the list empty. An empty result therefore replaces
        /// a cached non-empty list and is saved, just like any other change.
        /// </summary>
        private void CompareAndSave(string packageId)
        {
            List<string> list = new List<string>();
            string resPath = "";
            try
            {
                Package package = Tizen.Applications.PackageManager.GetPackage(packageId);
                resPath = package.RootPath + "/shared/res/";
                FSLogger.Debug(" packageId {0}, path: {1}", packageId, resPath);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            try
            {
                string[] files = Directory.GetFiles(resPath, "Comp*.dll");
                foreach (string file in files)
                {
                    if (file.EndsWith("ni.dll"))
                        continue;
                    list.Add(file);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug(e.Message);
            }

            lock (dic)
            {
                if (dic.ContainsKey(packageId) == false)
                {
                    FSLogger.Debug(" Init {0} : {1}", packageId, resPath);
                    dic.Add(packageId, list);
                    m_Save();
                    return;
                }
                if (Equal(list, dic[packageId]) == false)
                {
                    FSLogger.Debug(" Change {0}", packageId);
                    dic[packageId] = list;
                    m_Save();
                    return;
                }
                FSLogger.Debug(" Nochange {0}", packageId);
            }
        }

        /// <summary>
        /// Sorts both lists in place before comparing them, so the cached list passed in from dic
        /// is reordered. Example: ["b","a"] and ["a","b"] compare as equal, and ["a"] against
        /// ["a","b"] fails at the count check without any sorting.
        /// </summary>
        private bool Equal(List<string> listA, List<string> listB)
        {
            if (listA.Count != listB.Count)
                return false;

            listA.Sort();
            listB.Sort();

            for (int i = 0; i < listA.Count; i++)
            {
                if (listA[i] != listB[i])
                    return false;
            }
            return true;
        }
    }
}
