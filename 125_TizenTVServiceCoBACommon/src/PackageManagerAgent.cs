/*
 * Caches, for each package id, its root path and whether it holds PLATFORM_PRIVILEGE_NAME, and
 * persists the cache to a text file. Path answers from the cache when the cached directory exists;
 * otherwise m_Path asks PackageManager directly. Each lookup queues the id through RequestCheck. A
 * background thread first waits roughly a minute (or until Finish), then takes queued ids one at a
 * time, queries PackageManager and updates and saves changed entries. The semaphore wakes that
 * thread, and the dic and listCache locks guard the shared state.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using Tizen.Applications;
using System.Linq;
using System.IO;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common
{
    public class PackageManagerAgent
    {
        static readonly string FILENAME_CACHE = "packagemanager.cache";
        static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Starts with zero permits and allows at most 500. RequestCheck releases one permit per
        /// newly queued id, and Release throws once the count would pass 500.
        /// </summary>
        Semaphore sem = new Semaphore(0, 500);
        /// <summary>
        /// Set when m_Path adds an entry without saving. It is cleared by m_Save, and a later
        /// unchanged check saves when it is set.
        /// </summary>
        bool dirty = false;
        Dictionary<string, Info> dic = null;
        List<string> listCache = new List<string>();
        /// <summary>
        /// Stop flag for the worker thread, set by Finish or the finalizer.
        /// </summary>
        bool escape = false;

        class Info
        {
            public string path;
            public bool privilege;

            public Info(string path = "")
            {
                this.path = path;
            }
        }

        /// <summary>
        /// Built during type initialization. The constructor loads the file cache and then starts
        /// the worker thread.
        /// </summary>
        static PackageManagerAgent instance = new PackageManagerAgent();
        PackageManagerAgent()
        {
            FSPrivilegeUtil.PrivilegeChecker();

            dic = new Dictionary<string, Info>();
            m_Load();

            using (var ct = new CheckTime("PackageManagerAgent", ".ctor"))
            {
                Thread manage = new Thread(new ParameterizedThreadStart((unused) => m_Manage()));
                manage.Start();
            }
        }

        ~PackageManagerAgent()
        {
            escape = true;
        }

        void m_Manage()
        {
            FSThread.SetName("PkgMgrAgent");

            FSLogger.DebugC("PackageManagerAgent m_Manage thread start");
            long time = FSLogger.CurrentTime();
            // Startup delay: each WaitOne(60000) can end early on a Release, but the loop
            // continues until the elapsed FSLogger.CurrentTime difference reaches 59000000 or
            // escape is set. Permits taken here are not given back, so the main loop decides by
            // listCache.Count rather than by the semaphore alone.
            do
            {
                sem.WaitOne(60000);
                if (escape)
                {
                    break;
                }
            }
            while (FSLogger.CurrentTime() - time < 59000000);

            while (escape == false)
            {
                string packageId = "";
                int sleep = 1000;
                bool empty = false;
                lock (listCache)
                {
                    if (listCache.Count == 0)
                    {
                        empty = true;
                    }
                }
                // Blocks only while the list is empty, until RequestCheck or Finish releases a
                // permit.
                if (empty)
                {
                    sem.WaitOne();
                }
                if (escape)
                {
                    break;
                }

                lock (listCache)
                {
                    if (listCache.Count > 0)
                    {
                        packageId = listCache[0];
                        listCache.RemoveAt(0);
                    }
                    // When more ids remain, the pause drops to 50 instead of 1000. WaitOne(0) also
                    // takes a permit without blocking, so the count follows the list. For example,
                    // with three ids queued, one is taken, two remain, and the pause is 50.
                    if (listCache.Count > 0)
                    {
                        sleep = 50;
                        sem.WaitOne(0);
                    }
                }

                // packageId stays empty when the thread woke with nothing queued, for example
                // after Finish.
                if (string.IsNullOrEmpty(packageId) == false)
                {
                    Package p = null;
                    try
                    {
                        p = PackageManager.GetPackage(packageId);
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.Error(e);
                    }
                    if (p != null)
                    {
                        lock (dic)
                        {
                            // A new entry keeps the default privilege of false. If the package
                            // does hold the privilege, the next check sees the difference and
                            // updates it.
                            if (!dic.ContainsKey(packageId))
                            {
                                FSLogger.DebugC(" Init %s1 : %s2", packageId, p.RootPath);
                                dic.Add(packageId, new Info(p.RootPath));
                                // m_Save locks dic again. Monitor locks are reentrant, so holding
                                // dic here does not block it.
                                m_Save();
                            }
                            else
                            {
                                // Null Privileges counts as not having the privilege.
                                bool privilege = (p.Privileges != null && p.Privileges.Contains(PLATFORM_PRIVILEGE_NAME));
                                if (p.RootPath != dic[packageId].path || privilege != dic[packageId].privilege)
                                {
                                    FSLogger.DebugC(" Change %s1 : %s2 ->  %s3", packageId, dic[packageId].path, p.RootPath);
                                    FSLogger.DebugC(" Change %s1 : %s2 ->  %s3", packageId, dic[packageId].privilege ? "T" : "F", privilege ? "T" : "F");
                                    dic[packageId].path = p.RootPath;
                                    dic[packageId].privilege = privilege;
                                    m_Save();
                                }
                                else
                                {
                                    // Saving here writes out entries that m_Path added with only
                                    // the dirty flag set.
                                    if (dirty)
                                    {
                                        m_Save();
                                    }

                                    else
                                    {
                                        FSLogger.DebugC(" Nochange %s1 : %s2", packageId, dic[packageId].path);
                                    }
                                }
                            }
                        }
                    }
                }
                Thread.Sleep(sleep);
            }
            FSLogger.DebugC("PackageManagerAgent m_Manage thread terminated");
        }

        /// <summary>
        /// Expects a first version line, which is read but not checked, then groups of three lines:
        /// id, path, and 1 for the privilege or any other number for none. A parse error, a missing
        /// line or a duplicate id ends loading, but entries added before it are kept.
        /// </summary>
        void m_Load()
        {
            try
            {
                using (FSStreamReader file = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    string version = file.ReadLine();
                    while (file.EndOfStream() == false)
                    {
                        Info info = new Info();
                        string pkg = file.ReadLine();
                        info.path = file.ReadLine();
                        bool privilege = (Int32.Parse(file.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture) == 1);
                        info.privilege = privilege;
                        dic.Add(pkg, info);
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("Can't read the PackageManagerCache, %s1%s2 : %s3", DB.PATH_DATA, FILENAME_CACHE, e.Message);
            }
        }

        void m_Save()
        {
            using (var ct = new CheckTime("PackageManagerAgent Save"))
            {
                try
                {
                    using (FSStreamWriter file = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        file.WriteLine("1");
                        lock (dic)
                        {
                            foreach (var d in dic)
                            {
                                file.WriteLine(d.Key);
                                file.WriteLine(d.Value.path);
                                file.WriteLine(d.Value.privilege ? "1" : "0");
                            }
                        }
                    }
                }
                catch (global::System.Exception e)
                {
                    FSLogger.ErrorC("Can't write the componentCache, %s1%s2 : %s3", DB.PATH_DATA, FILENAME_CACHE, e.Message);
                }
            }
            lock (dic)
            {
                dirty = false;
            }
        }

        public static PackageManagerAgent GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// escape alone would not wake a thread blocked in WaitOne. The single Release does that.
        /// </summary>
        public void Finish()
        {
            escape = true;
            sem.Release();
        }

        /// <summary>
        /// The removal is saved at once. An id that is still queued and still installed is added
        /// back by the worker.
        /// </summary>
        public void Remove(string packageId)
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

        /// <summary>
        /// Asks PackageManager directly and returns an empty string on any exception. If RootPath
        /// was read before a later failure, such as null Privileges, that path is still returned
        /// and privilege is left unchanged. It adds an entry only when the id is absent; a stale
        /// cached entry is left for the queued check to correct.
        /// </summary>
        string m_Path(string packageId, ref bool privilege)
        {
            FSLogger.DebugC("Check %s1", packageId);
            Info info = new Info();
            try
            {
                var p = PackageManager.GetPackage(packageId);
                info.path = p.RootPath;
                privilege = info.privilege = p.Privileges.Contains(PLATFORM_PRIVILEGE_NAME);
                lock (dic)
                {
                    if (!dic.ContainsKey(packageId))
                    {
                        dic.Add(packageId, info);
                        dirty = true;
                        RequestCheck(packageId);
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.InfoC("m_Path%s1", info.path);
            return info.path;
        }

        /// <summary>
        /// Same lookup as the overload below, with the privilege result discarded.
        /// </summary>
        public string Path(string packageId)
        {
            bool unused = false;
            return Path(packageId, ref unused);
        }

        /// <summary>
        /// privilege is written only from a cache hit or by m_Path. A cached path whose directory
        /// exists is returned immediately, yet a recheck is queued on every hit so the cache is
        /// refreshed in the background. A missing directory or an empty cached path falls through
        /// to m_Path.
        /// </summary>
        public string Path(string packageId, ref bool privilege)
        {
            string path = "";
            lock (dic)
            {
                if (dic.ContainsKey(packageId))
                {
                    FSLogger.DebugC("Contain %s1", packageId);
                    path = dic[packageId].path;
                    privilege = dic[packageId].privilege;
                }
            }
            if (string.IsNullOrEmpty(path) == false)
            {
                RequestCheck(packageId);
                if (Directory.Exists(path))
                {
                    return path;
                }
                else
                {
                    FSLogger.ErrorC("path not exist %s1", path);
                }
            }
            return m_Path(packageId, ref privilege);
        }

        /// <summary>
        /// Ids already queued are not added twice and release no permit. The method always returns
        /// true.
        /// </summary>
        bool RequestCheck(string packageId)
        {
            try
            {
                lock (listCache)
                {
                    if (!listCache.Contains(packageId))
                    {
                        listCache.Add(packageId);
                        sem.Release();
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            return true;
        }
    }
}
