/*
 * Keeps a process-wide view of the broadcast channel database and answers channel questions for
 * the rest of the service: counts, the current and latest service, the current tv mode, and which
 * service to tune to when the input source changes. At construction it creates a TVServiceCache
 * and hands the subscription to five TVService signals to FSLazyThread. Those signals then either
 * sync the cache at once or restart a timer so that a burst of updates causes one sync. Most reads
 * use the cache when UseCache() is true and otherwise query TVService through navigation or
 * service objects inside FSTimeoutCall. The source-change path picks a latest or first service ID,
 * may switch the tv mode, and then applies the recording restriction and a cache check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using BPIType = Tizen.TV.Service.CoBA.BPI.Type;
using TVS = Tizen.TV.Broadcast.TVService;
using TVSType = Tizen.TV.Broadcast.TVService.Types;
using APN = Tizen.Applications.PackageManager;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Sealed singleton that receives TVService signals through ITvsSignalListener and the deferred
    /// cache sync through ITimer.OnTimer; tvsCache is the state shared by the signal handlers, the
    /// timer and the read methods.
    /// </summary>
    public sealed class TVServiceManager : Singleton<TVServiceManager>, ITvsSignalListener, ITimer
    {
        /// <summary>
        /// Set to true in the constructor and never reset in this class, so it shows whether the
        /// singleton has ever been built.
        /// </summary>
        public static bool IsUsed { get; private set; }
        /// <summary>
        /// Created in the constructor and never replaced; the signal handlers, the timer callback
        /// and the cache-backed reads all go through this one instance.
        /// </summary>
        private TVServiceCache tvsCache = null;
        /// <summary>
        /// 5 * 1000 = 5000. It is passed to GetTimer only when syncCacheTimer is first created, so
        /// changing this field later does not affect an existing timer.
        /// </summary>
        private uint syncCacheDelayTime = 5 * 1000;
        /// <summary>
        /// Created lazily by StartSyncCacheTimer and then reused for every later
        /// SignalSiDynamicUpdate.
        /// </summary>
        private CSTimer syncCacheTimer = null;

        /// <summary>
        /// Private, so the instance comes through the Singleton base. The cache is created before
        /// Initialize queues the subscription, so any signal delivered afterwards finds tvsCache
        /// non-null.
        /// </summary>
        private TVServiceManager() : base()
        {
            using (new CheckTime("TVServiceManager:Constructor"))
            {
                IsUsed = true;
                tvsCache = new TVServiceCache();
                Initialize();
            }
        }

        /// <summary>
        /// Unsubscribes exactly the five signals that SubscribeEvents registers. If a signal is
        /// added to or removed from one list, the other must change to match.
        /// </summary>
        ~TVServiceManager()
        {
            FSLogger.DebugC("Destructor");

            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVSType.SignalType.SignalScanDone, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVSType.SignalType.SignalDbUpdated, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVSType.SignalType.SignalMiscEvent, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVSType.SignalType.SignalSiDynamicUpdate, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(TVSType.SignalType.SignalTerminated, this);
        }

        /// <summary>
        /// Forwards shutdown to the cache; the null-conditional call makes it a no-op if the cache
        /// was never created.
        /// </summary>
        internal void Finish()
        {
            FSLogger.Debug();
            tvsCache?.Finish();
        }

        /// <summary>
        /// Subscription runs later as a lazy-thread job, so the constructor returns without
        /// waiting. Signals emitted before that job runs are not received.
        /// </summary>
        private void Initialize()
        {
            FSLazyThread.RegisterJob(new DelegateJob(SubscribeEvents), "TVServiceManager.Initialize", null);
        }

        /// <summary>
        /// Maps each subscribed signal to a cache action; signals other than these five fall into
        /// the empty default branch.
        /// </summary>
        public void OnTvsSignalReceived(TVSType.SignalType signal)
        {
            switch (signal)
            {
                case TVSType.SignalType.SignalScanDone:
                    // A finished scan only raises the cache flag; it does not start a sync by
                    // itself.
                    tvsCache.IsChannelSearchDone = true;
                    break;
                case TVSType.SignalType.SignalDbUpdated:
                case TVSType.SignalType.SignalMiscEvent:
                    FSLogger.ErrorC("Sync TVService cache because of {0}", FSLogger.GetEnumName(signal));
                    // Database and misc events sync immediately; false is passed the same way at
                    // every SyncCache call site in this class.
                    tvsCache.SyncCache(false);
                    break;
                case TVSType.SignalType.SignalSiDynamicUpdate:
                    FSLogger.ErrorC("<Delay> Sync TVService cache because of SignalSiDynamicUpdate");
                    // Dynamic SI updates can arrive in bursts, so they restart the delay timer
                    // instead of syncing for each one.
                    StartSyncCacheTimer();
                    break;
                case TVSType.SignalType.SignalTerminated:
                    // On termination the cache is synced only when the cache itself asks for it
                    // through this flag.
                    if (tvsCache.SyncCahceInTermination)
                    {
                        FSLogger.ErrorC("Sync TVService cache because of {0}", FSLogger.GetEnumName(signal));
                        tvsCache.SyncCache(false);
                    }
                    break;
                default:
                    {
                        break;
                    }
            }
        }

        /// The signals which can be emitted when TVService Module is performing TV Database sync
        /// It means that these signals are too many, so it's better Delay GetAll
        private void StartSyncCacheTimer()
        {
            try
            {
                // The first call creates the timer and registers this manager as its handler.
                // Later calls stop the running countdown and start it again, so only the last
                // signal in a burst leads to a sync. Example with the 5000 delay: signals at times
                // 0, 3000 and 4000 give one sync at about 9000 instead of three.
                if (syncCacheTimer == null)
                {
                    syncCacheTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(syncCacheDelayTime);
                    syncCacheTimer.SetHandler(this);
                }
                else
                {
                    syncCacheTimer.Stop(true);
                }

                syncCacheTimer.Start();
            }
            catch (Exception ex)
            {
                // If the timer cannot be created or started, the exception is logged and no
                // delayed sync is scheduled for this signal.
                FSLogger.ErrorC("Can't create timer {0}", ex.Message);
            }
        }

        /// <summary>
        /// The timer callback that performs the deferred sync requested by StartSyncCacheTimer; the
        /// next sync happens only when StartSyncCacheTimer restarts the timer.
        /// </summary>
        public bool OnTimer()
        {
            tvsCache.SyncCache(false);
            return false;
        }

        /// <summary>
        /// Job body run by FSLazyThread; the obj argument is the null passed at registration and is
        /// not used.
        /// </summary>
        private void SubscribeEvents(object obj)
        {
            using (new CheckTime("TVServiceManager.SubscribeEvents"))
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVSType.SignalType.SignalScanDone, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVSType.SignalType.SignalDbUpdated, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVSType.SignalType.SignalMiscEvent, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVSType.SignalType.SignalSiDynamicUpdate, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(TVSType.SignalType.SignalTerminated, this);
            }
        }

        #region Interface
        /// <summary>
        /// Delegates directly to the cache; none of the pass-through methods below add any checks
        /// of their own.
        /// </summary>
        public void InitializeServiceListCache()
        {
            tvsCache.Initialize();
        }
        /// <summary>
        /// Listeners are kept by the cache, so registration works whether or not the cache is
        /// currently in use.
        /// </summary>
        public void RegisterServiceListChangedHandler(IServiceListChangedListener handler)
        {
            FSLogger.Debug();
            tvsCache.RegisterEventHandler(handler);
        }
        public void UnregisterServiceListChangedHandler(IServiceListChangedListener handler)
        {
            FSLogger.Debug();
            tvsCache.UnregisterEventHandler(handler);
        }

        /// <summary>
        /// Always answers from the cache, even when UseCache() is false, unlike the count and
        /// first-ID methods.
        /// </summary>
        public List<TVSType.ServiceData> GetAllServiceData()
        {
            FSLogger.Debug();
            return tvsCache.GetAllServiceData();
        }
        /// <summary>
        /// Also used by CheckValidationOfServiceId, where a null result means the ID is not in the
        /// cache.
        /// </summary>
        public TVSType.ServiceData GetServiceData(string serviceID)
        {
            FSLogger.Debug(serviceID);
            return tvsCache.GetServiceData(serviceID);
        }

        /*
       * It returns RF Channel related Channel count. like Air, Cable ,.., etc.
       * In DTV, ATSC, You cannot change Air with Cable mode.
       * So Air's ATA CIR ATV channel is count.
       * If user have not RF Channel, You can only watch TVPlus Channel 
       * Launcher, PIP, something, you need this information to decide next Current Channel after save scan, like initial setting.
       */
        public int GetRFChannelCount()
        {
            // Returns the cached RF count when the cache is usable. Otherwise it counts RF
            // channels in the current antenna and service mode with a live TVService query, and
            // returns 0 when the tv mode cannot be read.
            FSLogger.Debug( );

            if (tvsCache.UseCache())
            {
                 return tvsCache.GetRFChannelCount();
            }

            // The number of the current tv mode
            int count = 0;

            TVSType.TvMode tvMode;
            if (GetCurrentTvMode(out tvMode))
            {
                // Uses the current mode's antenna and service mode, so the count covers only the
                // channels of that mode and not every RF channel in the database.
                count = GetServiceCountInSpecificMode(TVSourceType.RF, tvMode.antennaMode, tvMode.serviceMode);
            }
           
            return count;
        }

        public ulong GetFirstServiceID(bool isSourceRF)
        {
            // 0 is the "nothing found" value: it stays 0 when the tv mode is unknown, when no list
            // has entries, or when an exception is caught.
            ulong serviceID = 0;
            try
            {
                FSLogger.Debug(isSourceRF ? "T" : "F");
                // 1. Cache
                if (tvsCache.UseCache())
                {
                    // The cache answer is returned as is, without falling back to TVService when
                    // it is 0.
                    return tvsCache.GetFirstServiceIDFromCache(isSourceRF);
                }
                TVSType.TvMode tvMode;
                if (GetCurrentTvMode(out tvMode))
                {
                    // The flag selects the channel-type list used by GetFirstServiceIDFromTVS: the
                    // RF broadcast types or the virtual-channel type.
                    GetFirstServiceIDFromTVS(ref serviceID, isSourceRF? TVSourceType.RF: TVSourceType.TVPlus, tvMode);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return serviceID;
        }

        public bool GetCurrentTvMode(out TVSType.TvMode tvMode)
        {
            // The tv mode comes from the TvModeCache singleton, not from a TVService call, so it
            // is only as current as that cache.
            return Singleton<TvModeCache>.GetInstance().GetTvMode(out tvMode);
        }

        /// <summary>
        /// Always returns a ServiceData object: on timeout, error code or exception it returns the
        /// freshly constructed one, so callers cannot tell failure from the result being non-null.
        /// </summary>
        public TVSType.ServiceData GetCurrentServiceData( TVSType.Profile profile = TVSType.Profile.Viewing)
        {
            TVSType.ServiceData serviceData = new TVSType.ServiceData();
            try
            {
                int result = 0;
                bool timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        using (TVS.API.Interface.IServiceNavigation nav = TVS.TVServiceAPI.Instance().
                                CreateServiceNavigation(profile, (ushort)TVSType.Client.Default))
                        {
                            TVSType.CriteriaHelper criteria = TVServiceCache.CreateTVSCriteria(TVSType.ChannelType.ChannelTypeAll);
                            result = nav.GetCurrentServiceInfo(criteria, serviceData);
                        }
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "GetCurrentServiceData");
                if (!timeoutRet)
                {
                    FSLogger.ErrorC("GetCurrentServiceData Timeout");
                }

                // result starts at 0 and is compared with Error.None, so a call that never
                // assigned it is not logged as a failure here.
                if (result != (int)TVSType.Error.None)
                {
                    FSLogger.ErrorC("Failed GetCurrentServiceInfo. ret[{0}]", result);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return serviceData;
        }

        /// <summary>
        /// Returns AntennaMode.Undefined when the tv mode cannot be read; otherwise it returns the
        /// antenna mode of the cached tv mode.
        /// </summary>
        public TVSType.AntennaMode GetAntennaMode()
        {
            TVSType.TvMode tvMode;
            if (GetCurrentTvMode(out tvMode) == false)
            {
                FSLogger.ErrorC("Failed to GetCurrentTvMode, return AntennaMode.Undefined");
                return TVSType.AntennaMode.Undefined;
            }

            FSLogger.ErrorC("AntennaMode [{0}]", FSLogger.GetEnumName(tvMode.antennaMode));
            return tvMode.antennaMode;
        }
        /// <summary>
        /// Same pattern as GetAntennaMode, returning ServiceMode.Undefined when the tv mode cannot
        /// be read.
        /// </summary>
        public TVSType.ServiceMode GetServiceMode()
        {
            TVSType.TvMode tvMode;
            if (GetCurrentTvMode(out tvMode) == false)
            {
                FSLogger.ErrorC("Failed to GetCurrentTvMode, return AntennaMode.Undefined");
                return TVSType.ServiceMode.Undefined;
            }

            FSLogger.ErrorC("ServiceMode [{0}]", FSLogger.GetEnumName(tvMode.serviceMode));
            return tvMode.serviceMode;
        }

        /// <summary>
        /// Returns the decimal string of the latest service ID for RF or TVPlus. It falls back to
        /// GetFirstServiceID, so "0" means nothing was found, and null is returned only after an
        /// exception. Example: if TVService has no latest TVPlus service and no virtual channels
        /// exist, the result is "0".
        /// </summary>
        public string GetLatestServiceID(bool isSourceRF)
        {
            try
            {
                bool result = false;
                ulong serviceID = 0;
                TVSourceType source = isSourceRF ? TVSourceType.RF : TVSourceType.TVPlus;

                // 1. Get TvMode
                TVSType.TvMode tvMode;
                if (GetCurrentTvMode(out tvMode))
                {
                    /*
                     * 2. Get latestServiceID from TVService
                     * 
                     * If the source is TVPlus and don't have ANY TvPlusSource in VirtualChannel, 
                     * GetLastestTVPlusSourceServiceID returns the first service id among RF Channels.
                     * Because we have to watch TV channel in RF Source..
                     * 
                     */
                    result = GetLatestServiceIDFromTVS(ref serviceID, source, tvMode);
                }

                // 2.1. Get first service id if result is false
                if (result == false)
                {
                    // Reached both when the tv mode is unknown and when TVService reports no
                    // latest service; the first ID may come from the cache.
                    serviceID = GetFirstServiceID(isSourceRF);
                    FSLogger.ErrorC("[First ServiceID] {0} => {1}", isSourceRF ? "RF" : "TVPlus", serviceID);
                }

                return serviceID.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        /*GetServiceIDForSourceChange, IVGetServiceIDForSourceChange
           * This function uses, app/channel/base/ChannelManager::GetServiceIdForSourceChange, ivoxchannelmanager
           * It returns ServiceID with source (TV -> USB, RF <-> Composit, RF <-> TVPlus..
           */
        public void GetTVServiceIDForSourceChange(TVSourceType type, out string serviceID)
        {
            // Only RF and TVPlus produce an ID; any other source leaves serviceID null. When the
            // source has channels in the cache, the latest service in the current mode is used.
            // Otherwise the method finds another tv mode for the source, takes the latest or first
            // ID there, and switches to that mode.
            serviceID = null;
            // RF Source or TVPlus Source are the target.
            if (type != TVSourceType.RF && type != TVSourceType.TVPlus)
            {
                return;
            }

            // set tvmode to SVC_PROFILE_LAUNCHER because this api is used to run channel for the source change.
            bool isSetDefaultTvMode = false;
            // Counts come straight from the cache here, without the UseCache() check used
            // elsewhere; for TVPlus this is the virtual-service count.
            int countOfRFChannel = (type == TVSourceType.RF) ? tvsCache.GetRFChannelCount() : tvsCache.GetVirtualServiceCount();
            if (countOfRFChannel > 0)
            {
                serviceID = GetLatestServiceID(type == TVSourceType.RF);
            }
            else
            {
                // Records that the ID was chosen in an alternate tv mode; the cache check near the
                // end is then skipped.
                isSetDefaultTvMode = true;
                TVSType.TvMode tvMode;
                if (GetTvModeForSourceChange(type, out tvMode))
                {
                    ulong id = 0;
                    bool result = GetLatestServiceIDFromTVS(ref id, type, tvMode);
                    if (result == false)
                    {
                        // GetFirstServiceIDFromTVS returns true even when every list is empty, so
                        // in that case serviceID becomes "0" rather than null.
                        result = GetFirstServiceIDFromTVS(ref id, type, tvMode);
                    }

                    if (result == true)
                    {
                        serviceID = id.ToString();
                        TVSType.TvMode curTvMode;
                        if (GetCurrentTvMode(out curTvMode))
                        {
                            // SetTvMode is called only when the mode found for the source differs
                            // from the current one, and only when the current mode can be read.
                            if (curTvMode != tvMode)
                            {
                                SetTvMode(tvMode);
                            }
                        }
                    }
                }
            }

            // The recording restriction is applied only to RF, and only when the
            // RecordingServiceOnly config flag is true.
            if (type == TVSourceType.RF)
            {
                bool rerordingServiceOnly;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.RecordingServiceOnly, out rerordingServiceOnly);
                if (rerordingServiceOnly == true)
                {
                    CheckServiceIdAvailableOnRecording(ref serviceID);
                }
            }

            // It is because of db corrupted
            if (tvsCache.UseCache() && isSetDefaultTvMode == false)
            {
                // Clears an ID that is not in the cache. An RF "0" is kept, so only a real
                // non-matching ID becomes null.
                CheckValidationOfServiceId(ref serviceID, type);
            }

            FSLogger.DebugC("ServiceID for Source Change : [{0}]", serviceID);
        }

        /// <summary>
        /// This function is returns Channel Count of antennaMode and serviceMode
        /// </summary>
        /// <param name="antennaMode">antennaMode</param>
        /// <param name="serviceMode">serivceMode</param>
        /// <returns>The number of Channels in the specific TV mode.</returns>
        public int GetServiceCount(TVSType.AntennaMode antennaMode, TVSType.ServiceMode serviceMode)
        {
            // Always counts RF channels; the given mode is used for the query without changing the
            // device's current tv mode.
            return GetServiceCountInSpecificMode(TVSourceType.RF, antennaMode, serviceMode);
        }
        /// <summary>
        /// This function is returns Virtual Channel  count(ex. TVPlus Apps)
        /// </summary>
        /// <param name="count">The number of Virtual Channels</param>
        /// <returns>True if success to get value.</returns>
        public bool GetVirtualServiceCount(ref int count)
        {
            // Counts virtual channels across the whole database through
            // GetServiceCountOfFullScanned, with no tv-mode filter. It returns false on failure or
            // timeout, and count is then 0.
            return GetServiceCountOfFullScanned(ref count, TVSourceType.TVPlus);
        }

        /// <summary>
        /// Two steps run in order: SetTvModeInfo with the given mode on the EpgPf client, then a
        /// count using the default navigation criteria on a new navigation of the same client. The
        /// count step runs only when the first step returns Error.None within the timeout. The
        /// method returns false when either step fails.
        /// </summary>
        public bool GetServiceCountWithTVMode(TVSType.TvMode tvMode, ref int count)
        {
            count = 0;
            try
            {
                int result = 0;
                int serviceCount = 0;

                bool timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        using (TVS.API.Interface.IServiceNavigation nav = TVS.TVServiceAPI.Instance().
                                CreateServiceNavigation(TVSType.Profile.Viewing, (ushort)TVSType.Client.EpgPf))
                        {
                            result = nav.SetTvModeInfo(tvMode, false);
                        }
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "GetServiceCountWithTVMode");

                if ((int)TVSType.Error.None != result || !timeoutRet)
                {
                    FSLogger.ErrorC("Fail to SetTvModeInfo. ret: {0}, timeoutRet: {1}", result, timeoutRet ? "T" : "F");
                    return false;
                }

                timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        TVSType.CriteriaHelper criteria = new TVSType.CriteriaHelper();
                        using (new CheckTime("GetNavigationCriteria"))
                        {
                            TVSType.NavigationModeHelper.GetNavigationCriteria(TVSType.NavigationMode.Default, ref criteria);
                        }
                        criteria.Fetch(TVSType.RetrievedField.RetrievedFieldAll);
                        List<TVSType.ServiceData> serviceDataList = new List<TVSType.ServiceData>();

                        using (TVS.API.Interface.IServiceNavigation nav = TVS.TVServiceAPI.Instance().
                                CreateServiceNavigation(TVSType.Profile.Viewing, (ushort)TVSType.Client.EpgPf))
                        {
                            result = nav.GetServiceCount(criteria, ref serviceCount);
                        }
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "GetServiceCountWithTVMode");

                // The count step treats any negative result as failure, while the tv-mode step
                // requires exactly Error.None.
                if (result < 0 || !timeoutRet)
                {
                    count = 0;
                    FSLogger.ErrorC("Fail to GetServiceCount. ret: {0}, timeoutRet: {1}", result, timeoutRet ? "T" : "F");
                    return false;
                }

                count = serviceCount;
                FSLogger.ErrorC("service count {0}, tvMode [AntennaMode: {1}, ServiceMode: {2}]", count, FSLogger.GetEnumName(tvMode.antennaMode), FSLogger.GetEnumName(tvMode.serviceMode));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return true;
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.ErrorC("Sync TVService cache because of locale changed.");
            tvsCache.SyncCache(false);
        }

        public bool IsTVSCacheThreadRunning()
        {
            FSLogger.Debug();
            return tvsCache.IsTVSCacheThreadRunning();
        }

        public bool IsChannelSearchRunning()
        {
            FSLogger.DebugC("IsChannelScanRunning");
            return tvsCache.IsChannelSearchRunning;
        }

        /// <summary>
        /// Returns true without calling TVService when the requested mode equals the current cached
        /// mode. Otherwise it sets the mode with DB.PACKAGE_NAME and returns false on an error
        /// code, a timeout or an exception.
        /// </summary>
        public bool SetTvMode(TVSType.TvMode tvMode)
        {
            // 1. Check current tv mode
            try
            {
                TVSType.TvMode oldTvMode;
                if (GetCurrentTvMode(out oldTvMode) == true)
                {
                    if (tvMode == oldTvMode)
                    {
                        FSLogger.InfoC("no need to SetTvMode");
                        return true;
                    }
                }

                int result = 0;
                bool timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        using (TVS.API.Interface.IServiceNavigation nav = TVS.TVServiceAPI.Instance().
                                CreateServiceNavigation(TVSType.Profile.Viewing, (ushort)TVSType.Client.Default))
                        {
                            result = nav.SetTvMode(tvMode, DB.PACKAGE_NAME);
                        }
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "SetTvMode");

                if (result != (int)TVSType.Error.None || !timeoutRet)
                {
                    FSLogger.ErrorC("Fail to SetTvMode. ret: {0}, timeoutRet: {1}", result, timeoutRet ? "T" : "F");
                    return false;
                }

                FSLogger.ErrorC("Success to SetTvMode. [{0}] ServiceMode[{1}]", FSLogger.GetEnumName(tvMode.antennaMode), FSLogger.GetEnumName(tvMode.serviceMode));

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// For RF it returns the live-TV mode kept by TvModeCache. For TVPlus it walks the priority
        /// list and picks the first mode that has more than 0 virtual services. Example: a non-ATSC
        /// tuner in Cable/Tv gives [Cable/Tv, Air/Tv, Satellite/Dtv, Satellite/Tv]; if Cable/Tv has
        /// 0 and Air/Tv has 3, Air/Tv is returned. Any other source returns false with a null
        /// tvMode.
        /// </summary>
        public bool GetTvModeForSourceChange(TVSourceType source, out TVSType.TvMode tvMode)
        {
            tvMode = null;
            switch (source)
            {
                case TVSourceType.RF:
                    TVSType.TvMode rfTvMode;
                    if (Singleton<TvModeCache>.GetInstance().GetLivetvTvMode(out rfTvMode))
                    {
                        tvMode = rfTvMode;
                    }
                    break;
                case TVSourceType.TVPlus:
                    List<Tuple<TVSType.AntennaMode, TVSType.ServiceMode>> priorityList;
                    // The boolean result is ignored. When the current tv mode cannot be read the
                    // list comes back empty, which leads to the false return below.
                    GetTvModePriorityListForTvPlus(out priorityList);
                    if (priorityList.Count > 0)
                    {
                        // Get the most prioritizing tv mode to find first service information
                        int index = 0;
                        for (index = 0; index<priorityList.Count; index++)
                        {
                            int tempServiceCount = GetServiceCountInSpecificMode(TVSourceType.TVPlus, priorityList[index].Item1, priorityList[index].Item2);
                            if (tempServiceCount > 0)
                            {
                                break;
                            }
                        }

                        // index equals Count only when no mode in the list had services, and
                        // tvMode then stays null.
                        if (index < priorityList.Count)
                        {
                            tvMode = new TVSType.TvMode(priorityList[index].Item1, priorityList[index].Item2);
                        }
                    }
                    break;
            }

            if (tvMode != null)
            {
                FSLogger.InfoC("TvMode For {0}. AntennaMode[{1}] ServiceMode[{2}]", FSLogger.GetEnumName(source),
                    FSLogger.GetEnumName(tvMode.antennaMode), FSLogger.GetEnumName(tvMode.serviceMode));
                return true;
            }
            else
            {
                FSLogger.InfoC("Failed to get TvMode");
            }
            return false;
        }

        /// <summary>
        /// Looks up one service by ID through IService. The criteria require FDeleted to equal
        /// findDeletedService. It returns null for a null or empty ID, a negative result, a
        /// timeout, ElementNotFound or an exception.
        /// </summary>
        public TVSType.ServiceData FindService(string serviceID, bool findDeletedService = false)
        {
            TVSType.ServiceData serviceData;
            if (string.IsNullOrEmpty(serviceID))
            {
                FSLogger.ErrorC("serviceID is null or empty");
                return null;
            }

            serviceData = new TVSType.ServiceData();
            try
            {
                int result = 0;
                bool timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        using (TVS.API.Interface.IService service = TVS.TVServiceAPI.Instance().CreateService())
                        {

                            TVSType.CriteriaHelper criteria = TVServiceCache.CreateTVSCriteria(TVSType.ChannelType.ChannelTypeAll, serviceID);
                            criteria.Where(TVSType.TvsDbField.FDeleted, findDeletedService);

                            using (new CheckTime("IService::FindService [" + serviceID + "]"))
                            {
                                result = service.FindService(criteria, serviceData, true);
                            }
                        }
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "FindService");

                if (result < 0 || !timeoutRet)
                {
                    FSLogger.ErrorC("Fail to FindService. ret: {0}, timeoutRet: {1}", result, timeoutRet ? "T" : "F");
                    return null;
                }

                if (result == (int)TVSType.Error.ElementNotFound)
                {
                    FSLogger.ErrorC("Can not find serviedata by service id [{0}]",serviceID);
                    return null;
                }
                
                FSLogger.ErrorC("Found! [{0}] {1}", serviceData.GetServiceId().ToString(), serviceData.GetServiceName());
                return serviceData;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("serviceID is {0}", serviceID);
                FSLogger.Exception(e);
            }
            return null;
        }
        #endregion

        #region TVS help function
        private bool IsATSC()
        {
            // The tuner-function setting is read through an int key cast from the literal 20. Both
            // the Atsc and None tuner types count as ATSC, and a failed config read counts as not
            // ATSC.
            FSConfigAdapter.IntKey M_DEF_KEY_TUNER_FUNCTION = (FSConfigAdapter.IntKey)20;
            int tunerFunction;
            if (FSConfigAdapter.GetInstance().GetConfigInt(M_DEF_KEY_TUNER_FUNCTION, out tunerFunction) == true)
            {
                if (tunerFunction == (int)BPIType.TunerType.Atsc || tunerFunction == (int)BPIType.TunerType.None)
                {
                    return true;
                }
            }

            return false;
        }

        private bool GetTvModePriorityListForTvPlus(out List<Tuple<TVSType.AntennaMode, TVSType.ServiceMode>> list)
        {
            // Builds the ordered tv modes to try for TVPlus, always with the current mode first
            // and without duplicates. It returns false with an empty list when the current tv mode
            // is unknown.
            list = new List<Tuple<TVSType.AntennaMode, TVSType.ServiceMode>>();
            TVSType.TvMode currentTvMode;
            if (!Singleton<TvModeCache>.GetInstance().GetTvMode(out currentTvMode))
            {
                return false;
            }

            Tuple<TVSType.AntennaMode, TVSType.ServiceMode> currentMode =
                new Tuple<TVSType.AntennaMode, TVSType.ServiceMode>(currentTvMode.antennaMode, currentTvMode.serviceMode);
            // For an Otantv current mode only Air/Otantv is added. For an ATSC tuner in another
            // mode, nothing is added and the list holds just the current mode.
            if (currentTvMode.serviceMode == TVSType.ServiceMode.Otantv)
            {
                // TVPlus is always priortized DTV>> ATV>> OTAATV
                list.Add(new Tuple<TVSType.AntennaMode, TVSType.ServiceMode>(TVSType.AntennaMode.Air, TVSType.ServiceMode.Otantv));
            }
            // We must prevent ATSC Antenna mode switching by TvPlus, because there's no ATV in ATSC SVC policy (TVPLUSPG-976)
            // If currentTVMode is RF-TV, ATSC countries can't get TvMode for S_CHANGE_TYPE_TVPLUSTV.
            // If so, OXM start move main UI and show no signal by TvMode fail. 
            // Need to handle the case RF-TV mode. (TVEGCOMMERCIAL - 7142)
            else if (IsATSC() == false)
            {
                // DTV, ATV
                list.Add(new Tuple<TVSType.AntennaMode, TVSType.ServiceMode>(TVSType.AntennaMode.Air, TVSType.ServiceMode.Tv));
                list.Add(new Tuple<TVSType.AntennaMode, TVSType.ServiceMode>(TVSType.AntennaMode.Cable, TVSType.ServiceMode.Tv));
                // Satellite(DTV), OTAATV
                list.Add(new Tuple<TVSType.AntennaMode, TVSType.ServiceMode>(TVSType.AntennaMode.Satellite, TVSType.ServiceMode.Dtv));
                list.Add(new Tuple<TVSType.AntennaMode, TVSType.ServiceMode>(TVSType.AntennaMode.Satellite, TVSType.ServiceMode.Tv));
            }

            // Tuple<T1,T2> compares by value, so an entry equal to the current mode is removed
            // before the current mode is inserted at index 0. Example: current Air/Tv gives
            // [Air/Tv, Cable/Tv, Satellite/Dtv, Satellite/Tv].
            if (list.Contains(currentMode))
            {
                list.Remove(currentMode);
            }
            // Put current first for TvPlus
            list.Insert(0, currentMode);
            return true;
        }

        private bool GetServiceCountOfFullScanned(ref int serviceCount, TVSourceType source)
        {
            // Counts services in the whole database through IService with no tv-mode filter.
            // TVPlus counts virtual channels only, RF counts every non-virtual channel, and any
            // other source adds no channel-type filter. serviceCount stays 0 on failure, timeout
            // or exception.
            serviceCount = 0;
            try
            {
                int result = 0;
                int count = 0;
                bool timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        using (TVS.API.Interface.IService service = TVS.TVServiceAPI.Instance().CreateService())
                        {
                            TVSType.CriteriaHelper criteria = new TVSType.CriteriaHelper();
                            if (source == TVSourceType.TVPlus)
                            {
                                criteria.Where(TVSType.TvsDbField.FChannelType, (int)TVSType.ChannelType.ChannelTypeVirtualChannel);
                            }
                            else if (source == TVSourceType.RF)
                            {
                                criteria.WhereNot(TVSType.TvsDbField.FChannelType, (int)TVSType.ChannelType.ChannelTypeVirtualChannel);
                            }
                            criteria.Fetch(TVSType.RetrievedField.RetrievedFieldAll);

                            using (new CheckTime("IService::GetServiceCount"))
                            {
                                result = service.GetServiceCount(criteria, ref count);
                            }
                        }
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "GetServiceCountOfFullScanned");

                if (result < 0 || !timeoutRet)
                {
                    count = 0;
                    FSLogger.ErrorC("Fail to GetServiceCount. ret: {0}, timeoutRet: {1}", result, timeoutRet ? "T" : "F");
                    return false;
                }

                serviceCount = count;
                FSLogger.ErrorC("TVSourceType[{0}] serviceCount[{1}]", FSLogger.GetEnumName(source), serviceCount);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }
        private int GetServiceCountInSpecificMode(TVSourceType source, TVSType.AntennaMode antennaMode, TVSType.ServiceMode serviceMode)
        {
            // Starts from CreateCriteria for the source and antenna, adds the default navigation
            // criteria, and counts against an explicit TvMode built from the arguments in the
            // Editor list. Only Error.Failed or a timeout is logged, and count is returned either
            // way, 0 when nothing assigned it.
            int count = 0;
            try
            {
                int result = 0;
                bool timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        using (TVS.API.Interface.IServiceNavigation nav = TVS.TVServiceAPI.Instance().
                            CreateServiceNavigation(TVSType.Profile.Viewing, (ushort)TVSType.Client.Default))
                        {
                            TVSType.CriteriaHelper criteria = CreateCriteria(source, antennaMode);
                            criteria.Fetch(TVSType.RetrievedField.RetrievedFieldAll);
                            using (new CheckTime("GetNavigationCriteria"))
                            {
                                TVSType.NavigationModeHelper.GetNavigationCriteria(TVSType.NavigationMode.Default, ref criteria);
                            }

                            // A temporary TvMode is built for the query, so counting in another
                            // mode never changes the device's current mode.
                            TVSType.TvMode tmpTmpTvMode = new TVSType.TvMode();
                            tmpTmpTvMode.antennaMode = antennaMode;
                            tmpTmpTvMode.serviceMode = serviceMode;
                            using (new CheckTime("IServiceNavigation::GetServiceCount with tvMode"))
                            {
                                result = nav.GetServiceCount(criteria, ref count, tmpTmpTvMode, TVSType.ServiceListType.Editor);
                            }
                        }
                        FSLogger.InfoC("{0} [AntennaMode {1}, ServieMode {2}] Count {3}", FSLogger.GetEnumName(source), FSLogger.GetEnumName(antennaMode), FSLogger.GetEnumName(serviceMode), count);
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "GetServiceCountInSpecificMode");
                if (result == (int)TVSType.Error.Failed || !timeoutRet)
                {
                    FSLogger.ErrorC("Failed GetServiceCount : {0}", result);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return count;
        }
        private bool GetLatestServiceIDFromTVS(ref ulong latestServiceID, TVSourceType source, TVSType.TvMode tvMode)
        {
            // Asks TVService for the latest RF or TVPlus service in the given mode. Only
            // ElementNotFound or a timeout returns false; any other result copies serviceID out,
            // which stays 0 for a source other than RF or TVPlus.
            try
            {
                int result = 0;
                ulong serviceID = 0;
                bool timeoutRet = FSTimeoutCall.Run<Object>(
                    (object o) =>
                    {
                        using (TVS.API.Interface.IServiceNavigation nav = TVS.TVServiceAPI.Instance().
                            CreateServiceNavigation(TVSType.Profile.Viewing, (ushort)TVSType.Client.Default))
                        {
                            if (source == TVSourceType.RF)
                            {
                                using (new CheckTime("IServiceNavigation::GetLatestRFService"))
                                {
                                    result = nav.GetLatestRFService(ref serviceID, tvMode);
                                }
                            }
                            else if (source == TVSourceType.TVPlus)
                            {
                                using (new CheckTime("IServiceNavigation::GetLatestTvPlusService"))
                                {
                                    result = nav.GetLatestTvPlusService(ref serviceID, tvMode);
                                }
                            }
                        }

                        FSLogger.ErrorC("[Latest ServiceID] ret = {0}, {1} => {2}", result, FSLogger.GetEnumName(source), serviceID);
                    }, null, FSTimeoutCall.DEFAULT_TIMEOUT, "GetLatestServiceIDFromTVS");

                if (result == (int)TVSType.Error.ElementNotFound || !timeoutRet)
                {
                    FSLogger.ErrorC("Failed to get latest service id");
                    return false;
                }

                latestServiceID = serviceID;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        private bool GetFirstServiceIDFromTVS(ref ulong firstServiceID, TVSourceType source, TVSType.TvMode tvMode)
        {
            try
            {
                // Tries the channel types in array order and takes the first service of the first
                // non-empty list; for RF the order is Dtv, CableDtv, OtaAtv, Atv, CableAtv. These
                // calls run directly on the calling thread rather than inside FSTimeoutCall. It
                // returns false only for an unsupported source, and true even when nothing was
                // found, leaving firstServiceID at 0.
                firstServiceID = 0;
                TVSType.ChannelType[] typeArray = null;
                if (source == TVSourceType.RF)
                {
                    typeArray = new TVSType.ChannelType[]{TVSType.ChannelType.ChannelTypeDtv,
                    TVSType.ChannelType.ChannelTypeCableDtv, TVSType.ChannelType.ChannelTypeOtaAtv,
                    TVSType.ChannelType.ChannelTypeAtv, TVSType.ChannelType.ChannelTypeCableAtv };
                }
                else if (source == TVSourceType.TVPlus)
                {
                    typeArray = new TVSType.ChannelType[] { TVSType.ChannelType.ChannelTypeVirtualChannel };
                }
                else
                {
                    return false;
                }

                using (TVS.API.Interface.IServiceNavigation nav = TVS.TVServiceAPI.Instance().
                                    CreateServiceNavigation(TVSType.Profile.Viewing, (ushort)TVSType.Client.Default))
                {
                    foreach (TVSType.ChannelType type in typeArray)
                    {
                        TVSType.CriteriaHelper criteria = TVServiceCache.CreateTVSCriteria(type);
                        List<TVSType.ServiceData> serviceDataList = new List<TVSType.ServiceData>();
                        using (new CheckTime(string.Format("GetServiceList. ChannelType[{0}]", type)))
                        {
                            nav.GetServiceList(criteria, serviceDataList, tvMode, TVSType.ServiceListType.Editor, false);
                            if (serviceDataList.Count > 0)
                            {
                                firstServiceID = serviceDataList[0].GetServiceId();
                                break;
                            }
                        }
                    }
                }

                FSLogger.DebugC("firstServiceID -> " + firstServiceID);

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return true;
        }

        /*
        * This function is for NavigationCriteria. internal use only
        */
        private TVSType.CriteriaHelper CreateCriteria(TVSourceType source, TVSType.AntennaMode antennaMode = TVSType.AntennaMode.Undefined)
        {
            // For RF it restricts channel types by antenna mode and always excludes virtual
            // channels. An Undefined or unlisted antenna mode leaves only that exclusion. For
            // TVPlus it selects virtual channels and, when the antenna mode is defined, also
            // filters FInputSrc on the antenna mode's int value.
            FSLogger.DebugC("TVSourceType[{0}] AntennaMode[{1}]", FSLogger.GetEnumName(source), FSLogger.GetEnumName(antennaMode));
            TVSType.CriteriaHelper criteria = new TVSType.CriteriaHelper();
            List<int> channelTypeList = new List<int>();
            if (source == TVSourceType.RF)
            {
                switch (antennaMode)
                {
                    case TVSType.AntennaMode.Air:
                        channelTypeList.Add((int)TVSType.ChannelType.ChannelTypeAtv);
                        channelTypeList.Add((int)TVSType.ChannelType.ChannelTypeDtv);
                        break;
                    case TVSType.AntennaMode.Cable:
                        channelTypeList.Add((int)TVSType.ChannelType.ChannelTypeCableAtv);
                        channelTypeList.Add((int)TVSType.ChannelType.ChannelTypeCableDtv);
                        break;
                    case TVSType.AntennaMode.Satellite:
                        channelTypeList.Add((int)TVSType.ChannelType.ChannelTypeOtaAtv);
                        break;
                    default:
                        FSLogger.DebugC("Don't set ChannelType :{0}", FSLogger.GetEnumName(antennaMode));
                        break;
                }

                criteria.WhereNot(TVSType.TvsDbField.FChannelType, (int)TVSType.ChannelType.ChannelTypeVirtualChannel);
            }
            else if (source == TVSourceType.TVPlus)
            {
                channelTypeList.Add((int)TVSType.ChannelType.ChannelTypeVirtualChannel);

                if (antennaMode != TVSType.AntennaMode.Undefined)
                {
                    criteria.Where(TVSType.TvsDbField.FInputSrc, (int)antennaMode);
                }
            }

            if (channelTypeList.Count != 0)
            {
                criteria.WhereIn(TVSType.TvsDbField.FChannelType, channelTypeList);
            }

            return criteria;
        }
        #endregion

        #region functions related with recording service id
        /// <summary>
        /// Under a recording restriction, replaces serviceId with the first service being recorded.
        /// An empty or "0" ID is left unchanged. An error from either PVR query, or a channel
        /// change that is allowed, also leaves it unchanged.
        /// </summary>
        private void CheckServiceIdAvailableOnRecording(ref string serviceId)
        {
            // Get Recording service id
            if (string.IsNullOrEmpty(serviceId) || string.Equals(serviceId, "0"))
            {
                FSLogger.ErrorC("Invalid service id to check");
                return;
            }

            Tizen.TV.Broadcast.Pvr.ControlAPI controlApi = Tizen.TV.Broadcast.Pvr.ControlAPI.GetInstance();
            if (controlApi == null)
            {
                FSLogger.ErrorC("Failed to create ControlAPI");
                return;
            }

            bool isAvailable = true;
            // isAvailable starts true and the call's return code is checked first, so a failed
            // query is treated the same as "change allowed".
            if (controlApi.IsChChangeAvailableOnRecording(ulong.Parse(serviceId, NumberStyles.Any, CultureInfo.InvariantCulture), ref isAvailable) != 0 || isAvailable)
            {
                // Can change to other channel or Idle mode due to no recording
                return;
            }

            // Channel change is restricted on recording
            // Get recording service id
            ulong[] idArray = new ulong[2];
            // The two-slot array and cnt are filled by GetRecordingServiceidList; only slot 0 is
            // used, and only when cnt is above 0.
            int cnt = 0;
            if (controlApi.GetRecordingServiceidList(idArray, ref cnt) != 0)
            {
                return;
            }

            FSLogger.ErrorC("count of service id : {0}", cnt);
            if (cnt > 0 && idArray != null)
            {
                FSLogger.ErrorC("Set latestServiceID as first recording service id : {0}", idArray[0]);
                serviceId = idArray[0].ToString();
            }
        }

        /// <summary>
        /// Clears an ID that the cache does not know, as a guard against a stale database. A null
        /// ID is returned unchanged, and an RF "0" is kept while a TVPlus "0" becomes null.
        /// </summary>
        private void CheckValidationOfServiceId(ref string serviceId, TVSourceType tvType)
        {
            if (serviceId == null)
            {
                return;
            }

            if (GetServiceData(serviceId) == null)
            {
                if (tvType == TVSourceType.RF && string.Equals(serviceId, "0"))
                {
                    FSLogger.DebugC("serviceID as 0");
                }
                else
                {
                    FSLogger.ErrorC("No exist in cache. Invalid serviceID:[{0}] ==> NULL", serviceId);
                    serviceId = null;
                }
            }
        }
        #endregion
    }
}
