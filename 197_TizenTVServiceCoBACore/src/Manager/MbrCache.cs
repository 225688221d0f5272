/*
 * Keeps, for each video source, a list of entries built from the activities that the MBR service
 * reports, each with an activity index, a name and a key map. The constructor starts a background
 * thread. If MBR is supported, that thread loads the cache from a JSON file in the data directory
 * and rebuilds it when the file can't be read or is invalid. It then builds the cache again from
 * live activity info once the service reports ready. A build fills a new dictionary, swaps it in
 * under autolock and writes it back through Save. Get reads under that same lock, and the static
 * filelock guards every read and write of the file.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

//------------------------------------------------------------------------------
using DBG = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class MbrCache
    {
        /// <summary>
        /// Joined to DB.PATH_DATA to form the single file path that both sm_Load and Save use.
        /// </summary>
        private const string MBR_CACHE_FILE = ".mbrCache";
        /// <summary>
        /// Static, so file reads and writes are serialized across every MbrCache instance in the
        /// process, not only within one.
        /// </summary>
        private static readonly object filelock = new object();
        /// <summary>
        /// Replaced as a whole by m_Build and sm_Load rather than changed in place, so a reader
        /// under autolock sees either the old dictionary or the new one.
        /// </summary>
        private Dictionary<SourceType, List<MbrCacheEntry>> cache = new Dictionary<SourceType, List<MbrCacheEntry>>();
        /// <summary>
        /// Guards only reading and swapping the cache reference; file access uses filelock.
        /// </summary>
        private readonly object autolock = new object();
        /// <summary>
        /// Taken only by Build; m_Init and sm_Load call m_Build directly.
        /// </summary>
        private readonly object buildlock = new object();

        /*--------------------------------------------------------------------------------------*/
        public MbrCache()
        {
            // Init runs off the caller's thread so construction returns at once; until Init fills
            // the cache, Get returns null for every source.
            Thread thrIn = new Thread((object unused) => m_Init());
            thrIn.Start();
        }

        /*--------------------------------------------------------------------------------------*/
        public List<MbrCacheEntry> Get(SourceType source)
        {
            using (var CT = new CheckTime("MbrCache.Get"))
            {
                List<MbrCacheEntry> list = null;

                try
                {
                    lock (autolock)
                    {
                        // A source with no entries yields null, as it does when MBR is unsupported
                        // or loading hasn't finished. The returned list is the one stored in the
                        // dictionary.
                        if (cache.ContainsKey(source))
                        {
                            list = cache[source];
                        }
                    }
                }
                catch (Exception e)
                {
                    DBG.Exception(e);
                }

                return list;
            }
        }

        /*--------------------------------------------------------------------------------------*/
        private void m_Init()
        {
            FSThread.SetName("FSMbrCache");

            // When MBR is unsupported the thread ends here, leaving the cache empty.
            bool isSupported = Tizen.TV.System.Mbr.Mbr.IsSupported();
            DBG.DebugC("Mbr.IsSupported %s1", s1: (isSupported ? "T" : "F"));
            if (!isSupported)
            {
                return;
            }

            DBG.DebugC("Init.Load");
            // Loading first lets Get serve the saved entries while the wait for the service below
            // is still running.
            sm_Load();
            // If the wait fails, the loaded data stays in place until Build is called; the log
            // names a later ready event as the trigger.
            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/mbr_service_ready") == true)
            {
                DBG.DebugC("Init.Build");
                m_Build();
            }
            else
            {
                DBG.DebugC("MBR Service isn't ready. Cache will be updated by MessageServiceReady event later.");
            }
            DBG.DebugC("Init.Done");
        }

        /*--------------------------------------------------------------------------------------*/
        public void Build()
        {
            lock (buildlock)
            {
                m_Build();
            }
        }

        /*--------------------------------------------------------------------------------------*/
        private void m_Build()
        {
            using (var CT = new CheckTime("MbrCache.Build"))
            {
#pragma warning disable CS0168 // Variable is declared but never used
                try
                {
                    // Filled separately so that readers never see a partly built cache.
                    Dictionary<SourceType, List<MbrCacheEntry>> cacheNew = new Dictionary<SourceType, List<MbrCacheEntry>>();
                    Tizen.TV.System.Mbr.ActivityInfo activityInfo = GetMbrActivityInfo();

                    // When no info is returned, cacheNew stays empty but still replaces the cache
                    // and is saved.
                    if (activityInfo != null)
                    {
                        foreach (Tizen.TV.System.Mbr.ActivityInfoUnit infoUnit in activityInfo.activityInfoUnit)
                        {
                            if (infoUnit == null)
                            {
                                DBG.DebugC("no activity info");
                                continue;
                            }

                            MbrCacheEntry mbrCacheEntry = new MbrCacheEntry();
                            SourceType source;

                            // This combination of video source and mode is filed under BDPlayer.
                            // Any other videoSource is cast straight to SourceType, so even a
                            // number with no named member becomes a key.
                            if (infoUnit.videoSource == -5 && infoUnit.activityMode == Tizen.TV.System.Mbr.MbrActivityMode.InvisibleSelfManaged)
                            {
                                source = SourceType.BDPlayer;
                            }
                            else
                            {
                                source = (SourceType)infoUnit.videoSource;
                            }

                            DBG.InfoC("Add MBR Activity: %s1", s1: DBG.GetEnumName(source));
                            DBG.InfoC("  - %s1 / %s2 / %s3", s1: infoUnit.activityName, s2: DBG.GetEnumName(infoUnit.activityIndex), s3: DBG.GetEnumName(infoUnit.activityMode));
                            DBG.InfoC("  - %s1 / %s2, %s3 / %s4", s1: DBG.GetEnumName(infoUnit.firstDeviceType), s2: infoUnit.firstBrand, s3: DBG.GetEnumName(infoUnit.secondDeviceType), s4: infoUnit.secondBrand);

                            mbrCacheEntry.ActivityIndex = (int)infoUnit.activityIndex;
                            mbrCacheEntry.ActivityName = infoUnit.activityName;

                            // These three modes take the second device's key map; every other mode
                            // takes the first device's.
                            if (infoUnit.activityMode == Tizen.TV.System.Mbr.MbrActivityMode.InvisibleForGameMonitor ||
                                infoUnit.activityMode == Tizen.TV.System.Mbr.MbrActivityMode.InvisibleForSecond ||
                                infoUnit.activityMode == Tizen.TV.System.Mbr.MbrActivityMode.VisibleForMiniPlayer)
                            {
                                DBG.InfoC("Use supportedKeyMapForSecond");
                                mbrCacheEntry.SupportedKeyMap = infoUnit.supportedKeyMapForSecond;
                            }
                            else
                            {
                                DBG.InfoC("Use supportedKeyMapForFirst");
                                mbrCacheEntry.SupportedKeyMap = infoUnit.supportedKeyMapForFirst;
                            }

                            // Several activities on one source are appended to the same list in
                            // the order they were reported.
                            if (!cacheNew.ContainsKey(source))
                            {
                                cacheNew.Add(source, new List<MbrCacheEntry>());
                            }

                            cacheNew[source].Add(mbrCacheEntry);

                            DBG.ErrorC("Add MBR Activity: %s1/%s2 - %s3 - %s4", s1: DBG.GetEnumName(source),
                                s2: DBG.GetEnumName(infoUnit.activityIndex), s3: DBG.GetEnumName(infoUnit.activityMode), s4: mbrCacheEntry.ActivityName);

                            DBG.ErrorC("Add MBR Activity: => %s1, %s2", s1: DBG.GetEnumName(infoUnit.firstDeviceType), s2: DBG.GetEnumName(infoUnit.secondDeviceType));
                        }
                    }

                    lock (autolock)
                    {
                        // Saving after the swap makes the file match what Get now returns. Save
                        // catches its own exceptions.
                        cache = cacheNew;
                    }

                    Save();
                }
                catch (Exception e)
                {
                    DBG.Exception(e);
                }
#pragma warning restore CS0168 // Variable is declared but never used
            }
        }

        /*--------------------------------------------------------------------------------------*/
        private void sm_Load()
        {
            using (var CT = new CheckTime("MbrCache.Load"))
            {
                bool rebuild = false;

                try
                {
                    string s;
                    lock (filelock)
                    {
                        // Reads under filelock so the read can't interleave with a write from
                        // Save.
                        using (FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + MBR_CACHE_FILE))
                        {
                            s = sr.ReadToEnd();
                        }
                    }

                    // A missing or unreadable file throws into the catch below; JSON that yields a
                    // null object or null data is handled by the check that follows. Both paths
                    // set rebuild.
                    MbrCacheFile mbrFile = JsonConvert.DeserializeObject<MbrCacheFile>(s);

                    if (mbrFile == null || mbrFile.data == null)
                    {
                        DBG.ErrorC("Invalid cache data. => rebuild cache.");
                        rebuild = true;
                    }
                    else
                    {
                        // This loop only logs the loaded keys.
                        foreach (KeyValuePair<SourceType, List<MbrCacheEntry>> entry in mbrFile.data)
                        {
                            DBG.DebugC("Loaded Entry : %s1", s1: DBG.GetEnumName(entry.Key));
                        }

                        lock (autolock)
                        {
                            cache = mbrFile.data;
                        }
                    }
                }
                catch (Exception e)
                {
                    DBG.ErrorC("Can't read mbr cache file. Exception:%s1", s1: e.Message);
                    rebuild = true;
                }

                // The rebuild runs outside the try; m_Build catches its own exceptions. On the
                // m_Init path a second build can follow once the service is ready.
                if (rebuild)
                {
                    m_Build();
                }
            }
        }

        /*--------------------------------------------------------------------------------------*/
        public void Save()
        {
            using (var CT = new CheckTime("MbrCache.Save"))
            {
                try
                {
                    // Takes the current reference under autolock and serializes it outside that
                    // lock, so the file is written while the lock is free for readers.
                    MbrCacheFile mbrFile = new MbrCacheFile();
                    lock (autolock)
                    {
                        mbrFile.data = cache;
                    }
                    lock (filelock)
                    {
                        using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + MBR_CACHE_FILE))
                        {
                            sw.WriteLine(JsonConvert.SerializeObject(mbrFile));
                        }
                    }
                }
                catch (Exception e)
                {
                    DBG.ErrorC("Can't Save mbr cache file. Exception:%s1", s1: e.Message);
                }
            }
        }

        /*--------------------------------------------------------------------------------------*/
        private Tizen.TV.System.Mbr.ActivityInfo GetMbrActivityInfo()
        {
            Tizen.TV.System.Mbr.ActivityInfo infoUnit = null;
            bool isSuccess;

#pragma warning disable CS0168 // Variable is declared but never used
            try
            {
                // Runs GetActivityInfo through FSTimeoutCall with a limit of 5000; Run returns
                // false if the call doesn't finish in time. The delegate writes into the captured
                // local infoUnit.
                isSuccess = FSTimeoutCall.Run(new FSTimeoutCall.FunctionCall<object>(
                delegate(object o)
                {
                    Tizen.TV.System.Mbr.Mbr.GetActivityInfo(out infoUnit);
                }),
                null,
                5000);

                if (!isSuccess)
                {
                    DBG.ErrorC("Timeout MBR GetActivityInfo");
                    // Drops anything the delegate may have set, so a call that timed out is
                    // reported as no data.
                    infoUnit = null;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged at debug level only; null is then returned, which m_Build
                // treats as no activities.
                DBG.DebugC("FAILED to get MBR Activity Info");
            }
#pragma warning restore CS0168 // Variable is declared but never used
            return infoUnit;
        }

        /*--------------------------------------------------------------------------------------*/
        private class MbrCacheFile
        {
            /// <summary>
            /// Wrapper that gives the JSON file one data member holding the whole source-to-entries
            /// dictionary.
            /// </summary>
            public Dictionary<SourceType, List<MbrCacheEntry>> data = null;
        }
    }
}
