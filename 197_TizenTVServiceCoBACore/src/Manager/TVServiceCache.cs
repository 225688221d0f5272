/*
 * Keeps an in-memory map of broadcast services keyed by numeric service ID, mirrors it to a
 * tab-separated file, and rebuilds it from the TV service on a background thread. Initialize runs
 * on a task: it calls SyncCache with a first-entry flag and a delay, then subscribes to config,
 * BPI, TV-key and power callbacks, each of which can request another sync. SyncCache allows one
 * worker thread at a time under autolock. A request that arrives while the worker runs is
 * remembered in registerSyncAgain and replayed once the worker finishes. The worker loads the
 * saved file on first entry, waits for the TV service, builds a fresh map and saves it under
 * cacheLock, then notifies weakly held listeners. Readers take cacheLock and return copies or
 * counts computed from the current map.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using static Tizen.TV.Service.CoBA.Common.FSPowerManager;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Implements five listener interfaces so a single instance can receive config, TV-key, power
    /// and BPI callbacks, and each of those callbacks can route into SyncCache.
    /// </summary>
    internal class TVServiceCache :
        IConfigBoolListener,
        IConfigIntListener,
        ITVKeyStatusListener,
        IListener,
        OnBPIListener
    {
        /// <summary>
        /// Only sets the flag polled by the worker's start-up delay loop, so a first sync still
        /// waiting exits without building; a build already inside SyncCacheFunc is not stopped by
        /// it.
        /// </summary>
        internal void Finish()
        {
            FSLogger.DebugC("Finish");
            escapeSyncCache = true;
        }

        /// <summary>
        /// Becomes true as soon as Initialize is entered, before any load or build has finished, so
        /// callers may still get an empty list or null from the getters.
        /// </summary>
        internal bool UseCache()
        {
            return initialized;
        }

        /// <summary>
        /// The flag is set synchronously, before the task starts, so a second call returns at once;
        /// it also has to be true before the task calls SyncCache, which rejects every request
        /// until initialized is set.
        /// </summary>
        internal void Initialize()
        {
            if (initialized == true)
            {
                FSLogger.ErrorC("already initialized");
                return;
            }
            initialized = true;
            _ = Task.Run(() =>
            {
                using (new CheckTime("TVServiceCache Initialize"))
                {
                    // Only when the named service reports ready is it invoked with keys "0" and
                    // "1" mapped to the cache file name plus ".1" and ".2"; otherwise this step is
                    // skipped and the sync still proceeds.
                    if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
                    {
                        Dictionary<string, string> outputs = new Dictionary<string, string>()
                        {
                            { "0", SERVICE_LIST_CACHE+".1" },
                            { "1", SERVICE_LIST_CACHE+".2" },
                        };
                        Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", outputs, null);
                    }

                    // First entry loads the saved file on the worker before the 60-unit delay, so
                    // readers have the previous list long before the TV service is queried;
                    // SyncCache only starts the thread, so the registrations below are not held up
                    // by the delay.
                    SyncCache(firstEntry: true, syncDelayTime: 60);
                    FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(BoolKey.MODIFY_CHANNEL_INFO_RF_FINISHED, this);
                    FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(BoolKey.CHANNEL_SEARCH_ACTIVATE, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(IntKey.NUMBER_OF_VIRTUAL_SERVICE, this);
                    BPIFactory.GetInstance().RegisterEvent(this);

                    // The power manager is kept in a field so the finalizer can remove this
                    // listener again; OnPowerChange is the callback it drives.
                    pm = new FSPowerManager();
                    pm?.SetListener(this);
                    Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);
                }
            });
        }


        /// <summary>
        /// Listeners are held by weak reference, so registering does not keep a listener alive. No
        /// duplicate check is made: registering the same handler twice adds two entries, and each
        /// notification then reaches it twice.
        /// </summary>
        internal void RegisterEventHandler(IServiceListChangedListener handler)
        {
            lock (notifyListLock)
            {
                listServiceListChangedNotify.Add(new WeakReference<IServiceListChangedListener>(handler));
                FSLogger.DebugC($"RegisterEventHandler {handler} Total : {listServiceListChangedNotify.Count}");
            }
        }

        /// <summary>
        /// Removes every entry whose target is this handler, then every entry whose target has
        /// already been collected, so repeated registrations are all dropped in one call.
        /// </summary>
        internal void UnregisterEventHandler(IServiceListChangedListener handler)
        {
            lock (notifyListLock)
            {
                listServiceListChangedNotify.RemoveAll(item => item.Get() == handler);
                listServiceListChangedNotify.RemoveAll(item => item.Get() == null);
                FSLogger.DebugC($"UnregisterEventHandler {handler} Total : {listServiceListChangedNotify.Count}");
            }
        }

        /// <summary>
        /// Both counts come from the current map: TotalServiceData is the count passed in, and
        /// LiveTVServiceCount is every non-TVPLUS entry.
        /// </summary>
        private void NotifyServiceListChanged(int serviceListCount)
        {
            ServiceListChangedEventArgs eventArgs = new ServiceListChangedEventArgs();
            eventArgs.TotalServiceData = serviceListCount;
            eventArgs.LiveTVServiceCount = GetRFChannelCount();

            // Live targets are copied under notifyListLock and invoked after the lock is released,
            // so a listener can register or unregister from inside its callback without blocking
            // on this lock.
            List<IServiceListChangedListener> listeners = new List<IServiceListChangedListener>();
            lock (notifyListLock)
            {
                foreach (WeakReference<IServiceListChangedListener> item in listServiceListChangedNotify)
                {
                    item.TryGetTarget(out IServiceListChangedListener target);
                    if (target != null) listeners.Add(target);
                }
            }
            using (new CheckTime($"Notifying ServiceListChanged Event [TotalServiceData = {serviceListCount}]"))
            {
                foreach (var listener in listeners)
                {
                    // Each listener is called through FSEventManager's Send rather than directly
                    // on this worker thread; every listener gets the same event-args object.
                    Send<FSEventManager.Object>((o) => { listener.OnServiceListChanged(eventArgs); });
                }
            }
        }

        /// <summary>
        /// Null until the first load or save. It is always replaced as a whole with a new
        /// dictionary and never edited in place, so readers holding cacheLock see either the old
        /// map or the new one.
        /// </summary>
        private Dictionary<ulong, ServiceData> serviceListCache = null;
        /// <summary>
        /// File name appended to DB.PATH_DATA for both LoadServiceListCache and
        /// SaveServiceListCache, so the two must agree on the line format.
        /// </summary>
        private const string SERVICE_LIST_CACHE = ".tvserviceCache";
        /// <summary>
        /// Non-null while a sync worker exists; it is set in SyncCache and cleared in
        /// SyncCacheFunc, both under autolock.
        /// </summary>
        private Thread serviceListCacheThread = null;
        /// <summary>
        /// Guards serviceListCacheThread and registerSyncAgain; cacheLock guards only the map.
        /// </summary>
        private object autolock = new object();
        private object cacheLock = new object();

        /// <summary>
        /// Collapses any number of requests that arrive during a running sync into one follow-up
        /// sync, e.g. three config changes during a build lead to exactly one extra
        /// SyncCache(false, 0).
        /// </summary>
        private bool registerSyncAgain = false;

        /// <summary>
        /// Returns a new list holding the same ServiceData objects in dictionary enumeration order;
        /// the list is empty when nothing has been loaded yet.
        /// </summary>
        public List<ServiceData> GetAllServiceData()
        {
            List<ServiceData> serviceList = new List<ServiceData>();
            lock (cacheLock)
            {
                if (serviceListCache != null)
                {
                    foreach (KeyValuePair<ulong, ServiceData> serviceData in serviceListCache)
                    {
                        serviceList.Add(serviceData.Value);
                    }
                }
            }

            return serviceList;
        }

        /// <summary>
        /// If the string does not parse (null, empty or non-numeric), TryParse leaves ulSvcId at 0,
        /// so the lookup is for key 0; "abc" therefore returns an entry only if one with ID 0
        /// exists, and null otherwise.
        /// </summary>
        public ServiceData GetServiceData(string serviceID)
        {
            lock (cacheLock)
            {
                if (serviceListCache != null)
                {
                    ulong ulSvcId;

                    ulong.TryParse(serviceID, NumberStyles.Any, CultureInfo.InvariantCulture, out ulSvcId);
                    if (serviceListCache.ContainsKey(ulSvcId) == true)
                    {
                        FSLogger.DebugC("Service Data was found. %s1", s1: serviceID);
                        return serviceListCache[ulSvcId];
                    }

                    FSLogger.DebugC("Service Data was NOT found. %s1", s1: serviceID);
                }
            }
            return null;
        }

        /// <summary>
        /// Counts every entry that is not TVPLUS, so radio, data and DAB services are included;
        /// with 3 TV, 1 radio and 2 TVPLUS entries the result is 4.
        /// </summary>
        public int GetRFChannelCount()
        {
            int ret = 0;
            lock (cacheLock)
            {
                if (serviceListCache != null)
                {
                    foreach (KeyValuePair<ulong, ServiceData> serviceData in serviceListCache)
                    {
                        if (serviceData.Value.GetChannelType() != ChannelType.TVS_CHANNEL_TYPE_TVPLUS)
                        {
                            ret++;
                        }
                    }
                }
            }

            FSLogger.DebugC("channel count : %d1", ret);

            return ret;
        }


        /// <summary>
        /// The complement of GetRFChannelCount: the two results always add up to the map's Count.
        /// With the same 3 TV, 1 radio and 2 TVPLUS entries it returns 2.
        /// </summary>
        internal int GetVirtualServiceCount()
        {
            int ret = 0;
            lock (cacheLock)
            {
                if (serviceListCache != null)
                {
                    foreach (KeyValuePair<ulong, ServiceData> serviceData in serviceListCache)
                    {
                        if (serviceData.Value.GetChannelType() == ChannelType.TVS_CHANNEL_TYPE_TVPLUS)
                        {
                            ret++;
                        }
                    }
                }
            }

            FSLogger.DebugC("channel count : %d1", ret);
            return ret;
        }

        /// <summary>
        /// Returns the ID of the first matching entry in dictionary enumeration order: the first
        /// non-TVPLUS entry when isSourceRF is true, otherwise the first TVPLUS entry. It returns 0
        /// when the map is null or nothing matches, so 0 cannot be told apart from a real service
        /// with ID 0.
        /// </summary>
        public ulong GetFirstServiceIDFromCache(Boolean isSourceRF)
        {
            ulong serviceID = 0;

            lock (cacheLock)
            {
                if (serviceListCache != null)
                {
                    foreach (ServiceData item in serviceListCache.Values)
                    {
                        ChannelType channelType = item.GetChannelType();
                        if (isSourceRF == true && channelType != ChannelType.TVS_CHANNEL_TYPE_TVPLUS)
                        {
                            serviceID = item.GetServiceId();
                            break;
                        }
                        else if (isSourceRF == false && channelType == ChannelType.TVS_CHANNEL_TYPE_TVPLUS)
                        {
                            serviceID = item.GetServiceId();
                            break;
                        }
                    }
                }
            }
            return serviceID;
        }

        /// <summary>
        /// The checks run in a fixed order under autolock: terminated TV service, running worker,
        /// channel scan. A request that arrives during a scan while a worker is already running is
        /// therefore recorded for replay first, and the replay is then checked against the scan
        /// again.
        /// </summary>
        internal void SyncCache(bool firstEntry, int syncDelayTime = 0)
        {
            if (initialized == false)
            {
                FSLogger.ErrorC("Invalid requestment. Need to initialize at first.");
                return;
            }

            lock (autolock)
            {
                FSLogger.InfoC("Try to load ServiceListCache: firstEntry (%s1), IsChannelSearchRunning (%s2)", s1: firstEntry ? "T" : "F", s2: IsChannelSearchRunning ? "T" : "F");

                // A fresh service utility is created on each call just to ask whether the TV
                // service has terminated.
                IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                Boolean isTvsTerminated = false;

                serviceUtility.IsTvsTerminated(ref isTvsTerminated);
                if (isTvsTerminated == true)
                {
                    FSLogger.DebugC("TVS is terminated");
                    // The request is dropped and not queued; the public flag lets callers see
                    // this, and the next call that finds the service alive clears it.
                    SyncCahceInTermination = true;
                    return;
                }

                SyncCahceInTermination = false;

                if (serviceListCacheThread != null)
                {
                    FSLogger.WarningC("ServiceListCacheThread is already running - register sync. request.");
                    registerSyncAgain = true;
                    return;
                }

                // Non-first requests during a channel scan are dropped; the sync comes back when
                // CHANNEL_SEARCH_ACTIVATE turns false in the config callback.
                if (firstEntry == false && IsChannelSearchRunning == true)
                {
                    FSLogger.ErrorC("Channel scan is running. Don't sync service list cache. SyncCache will be started after channel scan");
                    return;
                }

                // The lambda captures firstEntry and syncDelayTime, so each worker keeps the
                // arguments of the call that created it.
                serviceListCacheThread = new Thread(() => {
                    FSThread.SetName("TVSvcCache");

                    if (firstEntry == true)
                    {
                        LoadServiceListCache();
                    }

                    if (syncDelayTime > 0)
                    {
                        // The wait compares elapsed FSLogger.CurrentTime units with syncDelayTime
                        // × 1,000,000; for 60 the limit is 60,000,000. Each pass sleeps 1000 ms,
                        // so Finish takes effect within about one second.
                        long startTime = FSLogger.CurrentTime();
                        //workaround for slow booting
                        while (((FSLogger.CurrentTime() - startTime) < syncDelayTime * 1000 * 1000) && escapeSyncCache == false)
                        {
                            Thread.Sleep(1000);
                        }

                        // Leaving here skips SyncCacheFunc entirely, so no build, save or
                        // notification happens for this request.
                        if (escapeSyncCache == true)
                        {
                            return;
                        }
                    }

                    SyncCacheFunc(firstEntry);
                });

                // A background thread does not keep the process alive while it waits or builds.
                serviceListCacheThread.IsBackground = true;
                serviceListCacheThread.Start();
            }
        }

        /// <summary>
        /// The parameter is a boxed bool and is cast back before use. The method polls up to 60
        /// times for the ready file, sleeping 1000 ms after each miss, and goes on to build even if
        /// the file never appears.
        /// </summary>
        private void SyncCacheFunc(object firstEntry)
        {
            FSLogger.InfoC("Start to wait for TVService ready.");
            // wait for tvs_ready
            int retryCounts = 60;
            String path = "/run/" + "tvs_ready";
            Boolean isTvsReady = false;
            for (int retryCount = 0; retryCount < retryCounts; retryCount++)
            {
                try
                {
                    isTvsReady = File.Exists(path);
                    FSLogger.InfoC("isTvsReady %s1", s1: isTvsReady ? "T" : "F");
                    if (isTvsReady == true)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    // An exception is logged and uses up one of the 60 attempts.
                    FSLogger.ErrorC("Can't check %s1 %s2", s1: path, s2: e.Message);
                }
            }

            // Wait for more seconds due to slow booting
            if ((Boolean)firstEntry == true)
            {
                FSLogger.InfoC("Wait for addtional seconds.");
                if (FSSystemProperty.IsTizenLite)
                {
                    Thread.Sleep(7000);
                }
                else
                {
                    Thread.Sleep(5000);
                }
            }

            FSLogger.InfoC("TVService is ready.");

            // Whatever happens inside, the build replaces the map only through
            // SaveServiceListCache; an exception inside it leaves the previous map in place.
            BuildServiceListCache();

            Boolean bNextSyncRequested = false;
            // The thread field must be cleared before the replay below, or the replayed SyncCache
            // would see a worker still running and just set registerSyncAgain again. Reading and
            // resetting the flag in the same lock means no request is lost between the two steps.
            lock (autolock)
            {
                bNextSyncRequested = registerSyncAgain;
                serviceListCacheThread = null;
                registerSyncAgain = false;
            }

            FSLogger.InfoC("Complete to sync ServiceListCache.");
            int serviceListCount = 0;
            lock (cacheLock)
            {
                serviceListCount = (serviceListCache != null ? serviceListCache.Count : 0);
            }
            // Listeners are notified after every completed build, even when the new map equals the
            // old one.
            NotifyServiceListChanged(serviceListCount);

            if (bNextSyncRequested == true)
            {
                FSLogger.InfoC("try to sync tvservices again");
                // The replay uses firstEntry false and no delay, so the file is not reloaded and
                // no start-up wait happens, but a running channel scan still causes it to be
                // dropped.
                SyncCache(false, 0);
            }
        }

        /// <summary>
        /// Only a channels-changed event starts a sync, and only while IsChannelSearchDone is true;
        /// the flag is cleared first, so further events are ignored until some other code sets it
        /// again.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.DebugC("[Event Received] %s1", s1: FSLogger.GetEnumName(e));
            switch (e)
            {
                case BPIEvent.TVS_EVENT_CHANNELS_CHANGED:
                    if (IsChannelSearchDone == true)
                    {
                        FSLogger.ErrorC("Sync TVService Cache. %s1, isChannelSearchDone %s2", s1: FSLogger.GetEnumName(e), s2: IsChannelSearchDone ? "T" : "F");
                        IsChannelSearchDone = false;
                        SyncCache(firstEntry: false);
                    }
                    break;
                default:
                    break;
            }
        }

        /* Observer */
        void IConfigBoolListener.OnChange(FSConfigAdapter.BoolKey key, Boolean changedValue)
        {
            FSLogger.InfoC("OnVConfChangedBool %s1 => %s2", s1: FSLogger.GetEnumName(key), s2: changedValue ? "T" : "F");
            if (key == FSConfigAdapter.BoolKey.CHANNEL_SEARCH_ACTIVATE)
            {
                if (IsChannelSearchRunning == true && changedValue == false)
                {
                    FSLogger.ErrorC("Sync TVService cache because of ChannelSearchActivate");
                    IsChannelSearchRunning = changedValue;
                    SyncCache(false);
                }
                else
                {
                    IsChannelSearchRunning = changedValue;
                    FSLogger.ErrorC("IsChannelSearchRunning: %s1", s1: (IsChannelSearchRunning == true) ? "T" : "F");
                }
            }

            // MODIFY_CHANNEL_INFO_RF_FINISHED starts a sync only when it becomes true; a change to
            // false is ignored.
            if (key == FSConfigAdapter.BoolKey.MODIFY_CHANNEL_INFO_RF_FINISHED && changedValue == true)
            {
                FSLogger.ErrorC("Sync TVService cache because of ModifyChannelInfo");
                SyncCache(firstEntry: false);
            }
        }

        /// <summary>
        /// Any change of NUMBER_OF_VIRTUAL_SERVICE starts a sync, whatever the new value is.
        /// </summary>
        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("OnVConfChangedInt %s1 => %d1", changedValue, s1: FSLogger.GetEnumName(key));
            if (key == FSConfigAdapter.IntKey.NUMBER_OF_VIRTUAL_SERVICE)
            {
                FSLogger.ErrorC("Sync TVService cache because of NumOfVirtualService");
                SyncCache(firstEntry: false);
            }
        }

        /// <summary>
        /// Both enabling and disabling start a sync, since BuildServiceListCache empties the map
        /// when the current TV mode is a TV-key mode.
        /// </summary>
        void ITVKeyStatusListener.OnTVKeyStatusChanged(Boolean isEnabled)
        {
            FSLogger.ErrorC("Sync TVService cache because of TVKeyStatusChanged");
            SyncCache(firstEntry: false);
        }


        /// <summary>
        /// The file holds a count line followed by one tab-separated line per service: ID, major,
        /// minor, channel type as an integer, and name. For example, "12345\t7\t2\t3\tNews" gives
        /// ID 12345, major 7, minor 2, channel type cast from 3, and name "News".
        /// </summary>
        private void LoadServiceListCache()
        {
            FSLogger.DebugC("Load ServiceList Cache - BEGIN");
            try
            {
                Dictionary<ulong, ServiceData> loadServiceListCache = new Dictionary<ulong, ServiceData>();

                loadServiceListCache.Clear();
                using (FSStreamReader rd = new FSStreamReader(DB.PATH_DATA + SERVICE_LIST_CACHE))
                {
                    string line0 = rd.ReadLine();
                    // A missing or non-numeric count line returns before the swap below, so the
                    // existing map (null at start-up) is kept.
                    if (!int.TryParse(line0, NumberStyles.Any, CultureInfo.InvariantCulture, out int cacheEntries))
                    {
                        FSLogger.DebugC("Cannot parse DATA Count ---> return!!!");
                        return;
                    }

                    FSLogger.DebugC("File cache entries: %d1", cacheEntries);
                    for (int i = 0; i < cacheEntries; i++)
                    {
                        string line1 = rd.ReadLine();
                        // Empty lines are skipped but still count toward cacheEntries, so the loop
                        // reads no more than the declared number of lines.
                        if (string.IsNullOrEmpty(line1))
                        {
                            FSLogger.DebugC("entry is null or empty");
                            continue;
                        }

                        string[] spilit_list = line1.Split(new char[] { '\t' });

                        try
                        {
                            ServiceData serviceData = new ServiceData();

                            serviceData.SetServiceId(ulong.Parse(spilit_list[0], NumberStyles.Any, CultureInfo.InvariantCulture));
                            serviceData.SetMajor(ushort.Parse(spilit_list[1], NumberStyles.Any, CultureInfo.InvariantCulture));
                            serviceData.SetMinor(int.Parse(spilit_list[2], NumberStyles.Any, CultureInfo.InvariantCulture));
                            serviceData.SetChannelType((ChannelType)Int32.Parse(spilit_list[3], NumberStyles.Any, CultureInfo.InvariantCulture));
                            serviceData.SetServiceName(spilit_list[4]);

                            // A line with fewer than five fields, a field that does not parse, or
                            // an ID already added throws here; that line alone is skipped and the
                            // rest of the file is still read.
                            loadServiceListCache.Add(serviceData.GetServiceId(), serviceData);
                        }
                        catch (Exception)
                        {
                            FSLogger.ErrorC("Cache entry was corrupted.");
                        }
                    }
                }

                // The map is swapped in only after the whole file has been read, so readers never
                // see a partly loaded map. A missing file throws earlier, is caught below, and
                // leaves the map unchanged.
                lock (cacheLock)
                {
                    /* update serviceListCache */
                    serviceListCache = loadServiceListCache;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.DebugC("Load ServiceList Cache - END");
        }

        /// <summary>
        /// Builds a new map from the TV service and always finishes through SaveServiceListCache.
        /// If the TV mode cannot be read, or it is a TV-key mode, an empty map is saved, which
        /// clears both the in-memory map and the file.
        /// </summary>
        private void BuildServiceListCache()
        {
            try
            {
                FSLogger.DebugC("Build ServiceListCache BEGIN");

                Dictionary<ulong, ServiceData> newServiceListCache = new Dictionary<ulong, ServiceData>();

                newServiceListCache.Clear();

                /* Get Current TV Mode */
                if (Singleton<TvModeCache>.GetInstance().GetTvMode(out TvMode curTvMode) == false)
                {
                    FSLogger.ErrorC("Failed to get current TvMode. Clear ServiceListCache");
                    SaveServiceListCache(newServiceListCache);
                    return;
                }

                FSLogger.InfoC("[Current TVMode] AntennaMode %s1, ServieMode %s2",
                               s1: FSLogger.GetEnumName(curTvMode.antennaMode), s2: FSLogger.GetEnumName(curTvMode.serviceMode));

                /* Skip if current tv mode is tvkey tv mode */
                if (Singleton<TVKeyManager>.GetInstance().IsTVKeyTvMode(curTvMode) == true)
                {
                    FSLogger.InfoC("curTvMode(%s1, %s2) is tvkey tvmode",
                                  s1: FSLogger.GetEnumName(curTvMode.antennaMode), s2: FSLogger.GetEnumName(curTvMode.serviceMode));
                    SaveServiceListCache(newServiceListCache);
                    return;
                }

                // The six channel types are queried in this order, so when the same ID comes back
                // under more than one type, the first type's entry is kept and the later Add fails
                // and is logged.
                ChannelType[] channelTypes = new[]
                {
                    ChannelType.TVS_CHANNEL_TYPE_TV,
                    ChannelType.TVS_CHANNEL_TYPE_DAB,
                    ChannelType.TVS_CHANNEL_TYPE_CATV,
                    ChannelType.TVS_CHANNEL_TYPE_RADIO,
                    ChannelType.TVS_CHANNEL_TYPE_DATA,
                    ChannelType.TVS_CHANNEL_TYPE_TVPLUS
                };

                // Both handles are created with the same profile and 0 and are disposed when the
                // using blocks end, so the whole build uses one navigation session.
                using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.TVS_TVPROFILE_BROAD_MEDIAPEDIA, 0))
                {
                    using (IServiceDataUtility serviceDataUtility = TVServiceAPI.Instance().CreateServiceDataUtility(Profile.TVS_TVPROFILE_BROAD_MEDIAPEDIA, 0))
                    {
                        GetLanguageCode(out LanguageCode languageCode);

                        foreach (ChannelType channelType in channelTypes)
                        {
                            // Each query filters on one channel type and is ordered by major
                            // number, so entries are inserted type by type and, within a type, by
                            // ascending major.
                            CriteriaHelper criteria = CreateTVSCriteria(channelType);

                            List<ServiceData> serviceDataList = new List<ServiceData>();
                            serviceNavigation.GetServiceList(criteria, serviceDataList, curTvMode, ServiceListType.TVS_SERVICE_LIST_TYPE_NORMAL_SERVICE);

                            // With no tuner, any non-TVPLUS list that comes back is discarded
                            // whole; TVPLUS services are still cached.
                            if (FSSystemProperty.NumberOfTuner == 0 && serviceDataList.Count != 0 && channelType != ChannelType.TVS_CHANNEL_TYPE_TVPLUS)
                            {
                                FSLogger.ErrorC("The number of tuner is 0. Channel Type: %s1. But serviceDataList is not 0 but %d1", serviceDataList.Count, s1: FSLogger.GetEnumName(channelType));
                                continue;
                            }

                            foreach (ServiceData tvsData in serviceDataList)
                            {
                                try
                                {
                                    string serviceName = "";

                                    // When a name in the menu language is available it replaces
                                    // the name returned by the query; otherwise the queried name
                                    // is kept.
                                    if (serviceDataUtility.GetMultilanguageServiceName(tvsData, ref serviceName, languageCode) == true)
                                    {
                                        tvsData.SetServiceName(serviceName);
                                    }
                                    else
                                    {
                                        FSLogger.ErrorC("serviceDataUtility.GetMultilanguageServiceName return false. Use ServiceData.GetServiceName()");
                                    }

                                    FSLogger.InfoC("Add ServiceList Cache [%s1, %s2, %d1-%d2, %s3]",
                                                   tvsData.GetMajor(), tvsData.GetMinor(), s1: tvsData.GetServiceId().ToString(), s2: FSLogger.GetEnumName(tvsData.GetChannelType()), s3: tvsData.GetServiceName().Trim(new char[] { '\0' }).Trim());

                                    // Add throws on a duplicate ID; the catch below skips only
                                    // that service.
                                    newServiceListCache.Add(tvsData.GetServiceId(), tvsData);
                                }
                                catch (Exception ex)
                                {

                                    FSLogger.ErrorC("Can't add service data to cache. %s1", s1: ex.Message);
                                }
                            }
                        }
                    }
                }

                // An exception before this line is caught below without saving, so the previous
                // map and file stay in place.
                SaveServiceListCache(newServiceListCache);
                FSLogger.ErrorC("Build ServiceListCache END. [%d1]", newServiceListCache.Count);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Reports a change straight away when there is no current map or the counts differ.
        /// Otherwise it compares the Json.NET serialization of both maps, so the result depends on
        /// the serialized ServiceData members and on enumeration order.
        /// </summary>
        private Boolean IsCacheUpdated(Dictionary<ulong, ServiceData> newServiceListCache)
        {
            lock (cacheLock)
            {
                if (serviceListCache == null || serviceListCache.Count != newServiceListCache.Count)
                {
                    return true;
                }

                using (new CheckTime("Compare service list cache"))
                {
                    string oldData = JsonConvert.SerializeObject(serviceListCache);
                    string newData = JsonConvert.SerializeObject(newServiceListCache);
                    return oldData != newData ? true : false;
                }
            }
        }

        /// <summary>
        /// The in-memory map is replaced before the file is written, so a failed write is logged
        /// while readers already see the new data. Holding cacheLock during file I/O blocks every
        /// reader until the write ends.
        /// </summary>
        private void SaveServiceListCache(Dictionary<ulong, ServiceData> newCache)
        {
            lock (cacheLock)
            {
                FSLogger.DebugC("Save ServiceList Cache - BEGIN");
                serviceListCache = newCache;

                try
                {
                    using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + SERVICE_LIST_CACHE))
                    {
                        // The count is written first and each entry follows in the layout
                        // LoadServiceListCache expects. Names are stripped of NUL characters and
                        // surrounding whitespace so that each entry stays on one line.
                        sw.WriteLine(serviceListCache.Count.ToString());

                        foreach (KeyValuePair<ulong, ServiceData> serviceData in serviceListCache)
                        {
                            ServiceData serviceEntry = serviceData.Value;
                            sw.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}",
                                serviceEntry.GetServiceId(), serviceEntry.GetMajor(), serviceEntry.GetMinor(), (Int32)serviceEntry.GetChannelType(), serviceEntry.GetServiceName().Trim(new char[] { '\0' }).Trim()));

                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't save service list cache. Exception%s1", s1: e.Message);
                }

                FSLogger.DebugC("Save ServiceList Cache - END - Service Count %d1", serviceListCache.Count);
            }
        }
        /// <summary>
        /// Set by code outside this class and only cleared here in OnBPIEvent; it gates whether a
        /// channels-changed event starts a sync.
        /// </summary>
        public Boolean IsChannelSearchDone { get; set; } = false;

        /// <summary>
        /// True after the last SyncCache call found the TV service terminated and dropped its
        /// request.
        /// </summary>
        public Boolean SyncCahceInTermination { get; private set; } = false;

        /// <summary>
        /// Set by Finish and the finalizer; only the worker's start-up delay loop reads it.
        /// </summary>
        private Boolean escapeSyncCache = false;

        /// <summary>
        /// Mirrors the CHANNEL_SEARCH_ACTIVATE config value and is updated only in the bool config
        /// callback.
        /// </summary>
        public Boolean IsChannelSearchRunning { get; private set; } = false;

        /// <summary>
        /// Reads the thread field under autolock, so the answer matches what SyncCache would see at
        /// that moment.
        /// </summary>
        public Boolean IsTVSCacheThreadRunning()
        {
            lock (autolock)
            {
                return (serviceListCacheThread != null) ? true : false;
            }
        }

        /// <summary>
        /// Maps the menu locale string to the TV service language code used when looking up service
        /// names; any locale not listed, including a null result, falls back to English. The method
        /// always returns true.
        /// </summary>
        private Boolean GetLanguageCode(out LanguageCode languageCode)
        {
            languageCode = LanguageCode.TVS_LANG_ENG;

            switch (Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage())
            {
                case "ko_KR.utf8":
                        languageCode = LanguageCode.TVS_LANG_KOR;
                    break;
                case "en_US.utf8":
                case "en_GB.utf8":
                        languageCode = LanguageCode.TVS_LANG_ENG;
                    break;
                case "fr_CA.utf8":
                case "fr_FR.utf8":
                        languageCode = LanguageCode.TVS_LANG_FRA;
                    break;
                case "es_ES.utf8":
                case "es_MX.utf8":
                        languageCode = LanguageCode.TVS_LANG_SPA;
                    break;
                case "pt_PT.utf8":
                case "pt_BR.utf8":
                        languageCode = LanguageCode.TVS_LANG_POR;
                    break;
                case "sq_AL.utf8":
                        languageCode = LanguageCode.TVS_LANG_ALB;
                    break;
                case "az_AZ.utf8":
                        languageCode = LanguageCode.TVS_LANG_AZE;
                    break;
                case "bs_BA.utf8":
                        languageCode = LanguageCode.TVS_LANG_BOS;
                    break;
                case "bg_BG.utf8":
                        languageCode = LanguageCode.TVS_LANG_BUL;
                    break;
                case "hr_HR.utf8":
                        languageCode = LanguageCode.TVS_LANG_HRV;
                    break;
                case "cs_CZ.utf8":
                        languageCode = LanguageCode.TVS_LANG_CZE;
                    break;
                case "da_DK.utf8":
                        languageCode = LanguageCode.TVS_LANG_DAN;
                    break;
                case "nl_NL.utf8":
                        languageCode = LanguageCode.TVS_LANG_DUT;
                    break;
                case "et_EE.utf8":
                        languageCode = LanguageCode.TVS_LANG_EST;
                    break;
                case "fi_FI.utf8":
                        languageCode = LanguageCode.TVS_LANG_FIN;
                    break;
                case "de_DE.utf8":
                        languageCode = LanguageCode.TVS_LANG_DEU;
                    break;
                case "el_GR.utf8":
                        languageCode = LanguageCode.TVS_LANG_GRE;
                    break;
                case "hu_HU.utf8":
                        languageCode = LanguageCode.TVS_LANG_HUN;
                    break;
                case "it_IT.utf8":
                        languageCode = LanguageCode.TVS_LANG_ITA;
                    break;
                case "kk_KZ.utf8":
                        languageCode = LanguageCode.TVS_LANG_KAZ;
                    break;
                case "lv_LV.utf8":
                        languageCode = LanguageCode.TVS_LANG_LAV;
                    break;
                case "nn_NO.utf8":
                        languageCode = LanguageCode.TVS_LANG_NOR;
                    break;
                case "pl_PL.utf8":
                        languageCode = LanguageCode.TVS_LANG_POL;
                    break;
                case "ro_RO.utf8":
                        languageCode = LanguageCode.TVS_LANG_RUM;
                    break;
                case "ru_RU.utf8":
                        languageCode = LanguageCode.TVS_LANG_RUS;
                    break;
                case "sr_RS.utf8":
                        languageCode = LanguageCode.TVS_LANG_SRP;
                    break;
                case "sk_SK.utf8":
                        languageCode = LanguageCode.TVS_LANG_SLK;
                    break;
                case "sl_SI.utf8":
                        languageCode = LanguageCode.TVS_LANG_SLV;
                    break;
                case "uk_UA.utf8":
                        languageCode = LanguageCode.TVS_LANG_UKR;
                    break;
                case "uz_UZ.utf8":
                        languageCode = LanguageCode.TVS_LANG_UZB;
                    break;
                case "zh_CN.utf8":
                case "zh_HK.utf8":
                case "zh_TW.utf8":
                        languageCode = LanguageCode.TVS_LANG_CHI;
                    break;
                case "th_TH.utf8":
                        languageCode = LanguageCode.TVS_LANG_THA;
                    break;
                case "ar_AE.utf8":
                        languageCode = LanguageCode.TVS_LANG_ARA;
                    break;
                case "fa_IR.utf8":
                        languageCode = LanguageCode.TVS_LANG_PER;
                    break;
                case "he_IL.utf8":
                        languageCode = LanguageCode.TVS_LANG_HEB;
                    break;
                case "id_ID.utf8":
                        languageCode = LanguageCode.TVS_LANG_IND;
                    break;
                case "ms_MA.utf8":
                case "ms_MY.utf8":
                        languageCode = LanguageCode.TVS_LANG_MSA;
                    break;
                case "vi_VN.utf8":
                        languageCode = LanguageCode.TVS_LANG_VIE;
                    break;
                case "as_IN.utf8":
                        languageCode = LanguageCode.TVS_LANG_ASM;
                    break;
                case "bn_IN.utf8":
                        languageCode = LanguageCode.TVS_LANG_BEN;
                    break;
                case "gu_IN.utf8":
                        languageCode = LanguageCode.TVS_LANG_GUJ;
                    break;
                case "kok_IN.utf8":
                        languageCode = LanguageCode.TVS_LANG_KAN;
                    break;
                case "ko_KO.utf8":
                        languageCode = LanguageCode.TVS_LANG_KOK;
                    break;
                case "my_MY.utf8":
                        languageCode = LanguageCode.TVS_LANG_MAL;
                    break;
                case "ma_MA.utf8":
                        languageCode = LanguageCode.TVS_LANG_MAR;
                    break;
                case "or_OR.utf8":
                        languageCode = LanguageCode.TVS_LANG_ORI;
                    break;
                case "pu_PU.utf8":
                        languageCode = LanguageCode.TVS_LANG_PAN;
                    break;
                case "ta_IN.utf8":
                        languageCode = LanguageCode.TVS_LANG_TAM;
                    break;
                case "te_IN.utf8":
                        languageCode = LanguageCode.TVS_LANG_TEL;
                    break;
                case "ur_PK.utf8":
                        languageCode = LanguageCode.TVS_LANG_URD;
                    break;
                case "af_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_AFR;
                    break;
                case "zu_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_ZUL;
                    break;
                case "sw_KE.utf8":
                        languageCode = LanguageCode.TVS_LANG_SCA;
                    break;
                case "am_ET.utf8":
                        languageCode = LanguageCode.TVS_LANG_AMH;
                    break;
                case "yo_NG.utf8":
                        languageCode = LanguageCode.TVS_LANG_YOR;
                    break;
                case "ig_NG.utf8":
                        languageCode = LanguageCode.TVS_LANG_IGB;
                    break;
                case "ha_NG.utf8":
                        languageCode = LanguageCode.TVS_LANG_HAU;
                    break;
                case "xh_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_XHO;
                    break;
                case "mn.utf8":
                        languageCode = LanguageCode.TVS_LANG_MON;
                    break;
                case "ja_JP.utf8":
                        languageCode = LanguageCode.TVS_LANG_JPN;
                    break;
                case "ak_GH.utf8":
                case "ee_GH.utf8":
                        languageCode = LanguageCode.TVS_LANG_DAG;
                    break;
                case "hi_IN.utf8":
                        languageCode = LanguageCode.TVS_LANG_HIN;
                    break;
                case "ca_ES.utf8":
                        languageCode = LanguageCode.TVS_LANG_CAT;
                    break;
                case "eu_ES.utf8":
                        languageCode = LanguageCode.TVS_LANG_EUS;
                    break;
                case "ph_PH.utf8":
                        languageCode = LanguageCode.TVS_LANG_FIL;
                    break;
                case "ga.utf8":
                        languageCode = LanguageCode.TVS_LANG_GDH;
                    break;
                case "gl_ES.utf8":
                        languageCode = LanguageCode.TVS_LANG_GLG;
                    break;
                case "ga_IE.utf8":
                        languageCode = LanguageCode.TVS_LANG_IRI;
                    break;
                case "lt_LT.utf8":
                        languageCode = LanguageCode.TVS_LANG_LIT;
                    break;
                case "mi_NZ.utf8":
                        languageCode = LanguageCode.TVS_LANG_MAO;
                    break;
                case "mk_MK.utf8":
                        languageCode = LanguageCode.TVS_LANG_MKD;
                    break;
                case "nr_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_NBL;
                    break;
                case "nos_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_NSO;
                    break;
                case "st_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_SOT;
                    break;
                case "tn_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_TSN;
                    break;
                case "ts_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_TSO;
                    break;
                case "ve_ZA.utf8":
                        languageCode = LanguageCode.TVS_LANG_VEN;
                    break;
                case "cy_GB.utf8":
                        languageCode = LanguageCode.TVS_LANG_CYM;
                    break;
                default:
                    FSLogger.InfoC("unhandled language, returning LanguageCode.ENG");
                    languageCode = LanguageCode.TVS_LANG_ENG;
                    break;
            }
            FSLogger.InfoC("languageCode: %s1", s1: FSLogger.GetEnumName(languageCode));
            return true;
        }

        /// <summary>
        /// Counts the current sources whose MbrActivityMode is STB or STBHTS; OnPowerChange uses
        /// the count to decide whether to resync.
        /// </summary>
        private int MbrSTBCount()
        {
            int nSTBCount = 0;
            List<string> tempSourceList;
            SourceManager.GetInstance().GetCurrentList(out tempSourceList);
            foreach (string s in tempSourceList)
            {
                SourceInfo sourceInfo;
                SourceManager.GetInstance().GetSourceInfo(s, out sourceInfo);
                if (sourceInfo.MbrActivityMode == SourceMbrActivityMode.STB || sourceInfo.MbrActivityMode == SourceMbrActivityMode.STBHTS)
                {
                    nSTBCount++;
                }
            }

            return nSTBCount;
        }

        /// <summary>
        /// Weak references to service-list listeners, guarded by notifyListLock; entries whose
        /// targets have been collected are removed only by UnregisterEventHandler.
        /// </summary>
        private List<WeakReference<IServiceListChangedListener>> listServiceListChangedNotify = new List<WeakReference<IServiceListChangedListener>>();
        private object notifyListLock = new object();

        /// <summary>
        /// Created in Initialize and kept so the finalizer can remove this listener.
        /// </summary>
        private FSPowerManager pm = null;
        /// <summary>
        /// Set once by Initialize and never reset; it gates both Initialize and SyncCache.
        /// </summary>
        private bool initialized = false;
        public TVServiceCache()
        {
        }

        /// <summary>
        /// Stops a pending delayed sync and removes every registration that Initialize made.
        /// </summary>
        ~TVServiceCache()
        {
            FSLogger.DebugC("Destructor");
            escapeSyncCache = true;
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(BoolKey.MODIFY_CHANNEL_INFO_RF_FINISHED, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(BoolKey.CHANNEL_SEARCH_ACTIVATE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(IntKey.NUMBER_OF_VIRTUAL_SERVICE, this);
            Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
            BPIFactory.GetInstance().UnregisterEvent(this);
            pm?.RemoveListener(this);
        }

        /// <summary>
        /// Only a change to ACTIVE is acted on, and the checks run on a new thread. A sync starts
        /// only when the virtual-service config count, the cached non-TVPLUS count and the STB
        /// source count are all 0; for example 0, 5, 0 does nothing.
        /// </summary>
        void IListener.OnPowerChange(State current, State previous)
        {
            if (current == State.ACTIVE)
            {
                Thread powerEventThread = new Thread(() =>
                {
                    FSThread.SetName("TVS.SyncCache");
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.NUMBER_OF_VIRTUAL_SERVICE, out int nVirtualServiceCount);
                    int nRFServiceCount = GetRFChannelCount();
                    int nSTBCount = MbrSTBCount();

                    FSLogger.ErrorC("TVPlus %d1 RF %d2, Mbr STB %d3",
                                    nVirtualServiceCount, nRFServiceCount, nSTBCount);

                    if (nVirtualServiceCount == 0 &&
                        nRFServiceCount == 0 &&
                        nSTBCount == 0)
                    {
                        SyncCache(false);
                    }
                });
                powerEventThread.Start();
            }
        }

        /// <summary>
        /// -1 is used as a sentinel meaning no channel-type filter; CreateTVSCriteria compares
        /// against it and never passes it to the query.
        /// </summary>
        private const ChannelType CHANNEL_TYPE_ANY = (ChannelType)(-1);
        /// <summary>
        /// Numeric field identifiers passed to CriteriaHelper for both the fields fetched and the
        /// filters applied.
        /// </summary>
        private const int CRITERIA_FIELD_CHANNEL_TYPE = 1;
        private const int CRITERIA_FIELD_SERVICE_ID = 12;
        private const int CRITERIA_FIELD_MAJOR = 13;
        private const int CRITERIA_FIELD_MINOR = 14;
        private const int CRITERIA_FIELD_VERSION_NUMBER = 16;
        private const int CRITERIA_FIELD_SERVICE_TYPE = 22;
        private const int CRITERIA_FIELD_CHANNEL_NUMBER = 86;
        private const int CRITERIA_FIELD_NAME = 87;

        /// <summary>
        /// Always fetches the same eight fields and orders the results by major number. A
        /// channel-type filter is added unless the type is CHANNEL_TYPE_ANY, and a service-ID
        /// filter is added when an ID string is given.
        /// </summary>
        public static CriteriaHelper CreateTVSCriteria(ChannelType channelType = CHANNEL_TYPE_ANY, string serviceID = null)
        {
            CriteriaHelper criteria = new CriteriaHelper();
            criteria.Fetch(CRITERIA_FIELD_SERVICE_ID);
            criteria.Fetch(CRITERIA_FIELD_VERSION_NUMBER);
            criteria.Fetch(CRITERIA_FIELD_MAJOR);
            criteria.Fetch(CRITERIA_FIELD_MINOR);
            criteria.Fetch(CRITERIA_FIELD_CHANNEL_TYPE);
            criteria.Fetch(CRITERIA_FIELD_CHANNEL_NUMBER);
            criteria.Fetch(CRITERIA_FIELD_NAME);
            criteria.Fetch(CRITERIA_FIELD_SERVICE_TYPE);

            if (channelType != CHANNEL_TYPE_ANY)
            {
                criteria.Where(CRITERIA_FIELD_CHANNEL_TYPE, (int)channelType);
            }

            if (serviceID != null)
            {
                // Unlike GetServiceData, this uses Parse, so a non-numeric serviceID throws here
                // instead of matching ID 0.
                criteria.Where(CRITERIA_FIELD_SERVICE_ID, ulong.Parse(serviceID, NumberStyles.Any, CultureInfo.InvariantCulture));
            }

            criteria.OrderBy(CRITERIA_FIELD_MAJOR);
            return criteria;
        }
    }
}
