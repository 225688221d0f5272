/*
 * Keeps two TV modes, each an antenna mode plus a service mode: the current mode read from the TV
 * service, and a live TV mode, which is the last mode found to have TV services. Only the live TV
 * mode is saved to a file and restored at construction. The current mode is fetched on first read,
 * and again on a background thread whenever an antenna-type-changed or source-change-completed
 * signal clears it. Each successful fetch goes to UpdateLivetvTvMode, which counts matching
 * services and, if any exist, replaces and saves the live TV mode. Both fields are guarded by
 * tvModeLock, and file access by cacheLock, which is always taken before tvModeLock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// TvModeCache
    /// </summary>
    public class TvModeCache : Singleton<TvModeCache>, ITvsSignalListener
    {
        /// <summary>
        /// File name appended to DB.PATH_DATA; the file holds the antenna mode integer on its first
        /// line and the service mode integer on its second.
        /// </summary>
        private const string LIVETV_TVMODE_CACHE = ".livetvTvModeCache";

        /// <summary>
        /// Last mode read from the service. Null means it has not been fetched yet, the last fetch
        /// failed, or a signal cleared it.
        /// </summary>
        private Broadcast.TVService.Types.TvMode tvModeCache = null;
        /// <summary>
        /// Last mode, other than a TVKey mode, whose service count was non-zero; it is kept when a
        /// signal clears tvModeCache.
        /// </summary>
        private Broadcast.TVService.Types.TvMode livetvTvModeCache = null;

        /// <summary>
        /// Serialises reads and writes of the cache file.
        /// </summary>
        private object cacheLock = new object();
        /// <summary>
        /// Guards both mode fields; Monitor locks are re-entrant, so GetTvMode can nest into
        /// UpdateTvMode and then UpdateLivetvTvMode on the same thread.
        /// </summary>
        private object tvModeLock = new object();

        private TvModeCache()
        {
            // Restores the saved live TV mode before any getter runs, so GetLivetvTvMode can
            // answer from it.
            LoadCache();
        }

        ~TvModeCache()
        {
        }

        /// <summary>
        /// Returns a copy, so callers can't alter the cache. If a refresh fails or times out the
        /// cache stays null, tvMode is null and the method returns false.
        /// </summary>
        public bool GetTvMode(out Broadcast.TVService.Types.TvMode tvMode)
        {
            lock (tvModeLock) {
                if (tvModeCache == null) {
                    // Runs synchronously under the lock. The caller waits for the mode query and,
                    // on success, the service count, each bounded by a 5000 ms timeout.
                    UpdateTvMode();
                }

                tvMode = tvModeCache == null ? null : new Broadcast.TVService.Types.TvMode(tvModeCache);
            }

            return tvMode != null;
        }

        internal bool GetLivetvTvMode(out Broadcast.TVService.Types.TvMode tvMode)
        {
            lock (tvModeLock) {
                if (tvModeCache == null) {
                    UpdateTvMode();
                }

                // Preference order: a copy of the live TV mode if set, else a copy of the current
                // mode, else null and false. The current mode is still refreshed even when the
                // live TV mode is already known.
                tvMode = livetvTvModeCache == null ? (tvModeCache == null ? null : new Broadcast.TVService.Types.TvMode(tvModeCache)) : new Broadcast.TVService.Types.TvMode(livetvTvModeCache);
            }
            return tvMode != null;
        }

        private void UpdateTvMode()
        {
            lock (tvModeLock) {
                // The signal thread and a getter can both reach here; whichever runs second finds
                // the cache filled and returns.
                if (tvModeCache != null) {
                    FSLogger.ErrorC("tvModeCache is alreayd upated. [%s1, %s2]", FSLogger.GetEnumName(tvModeCache.antennaMode), FSLogger.GetEnumName(tvModeCache.serviceMode));
                    return;
                }

                try {
                    Broadcast.TVService.Types.TvMode tvsTvMode = new Broadcast.TVService.Types.TvMode();

                    // tvsTvMode is filled in place by the service call; the navigation object is
                    // disposed right after it.
                    bool rtCall = FSTimeoutCall.Run<object>((o) => {
                        using (Broadcast.TVService.API.Interface.IServiceNavigation navigation = Broadcast.TVService.TVServiceAPI.Instance().CreateServiceNavigation(Broadcast.TVService.Types.Profile.MODE_NORMAL)) {
                            using (var checkTime = new CheckTime("IServiceNavigation::GetTvMode")) {
                                navigation.GetTvMode(tvsTvMode);
                            }
                        }
                    }, null, 5000, "UpdateTvMode");

                    // On timeout the cache stays null, so the next getter or signal tries the
                    // fetch again.
                    if (!rtCall) {
                        FSLogger.ErrorC("GetTvMode timeout");
                        return;
                    }

                    tvModeCache = tvsTvMode;

                    FSLogger.ErrorC("Update currentTvMode : [%s1, %s2]", FSLogger.GetEnumName(tvModeCache.antennaMode), FSLogger.GetEnumName(tvModeCache.serviceMode));

                    // Called with tvModeLock still held, so other readers wait until the service
                    // count finishes.
                    UpdateLivetvTvMode(tvsTvMode);
                }
                catch (Exception e) {
                    FSLogger.Exception(e);
                }
            }
        }

        public void OnTvsSignalReceived(Broadcast.TVService.Types.SignalType signal)
        {
            // Signals other than these two are ignored.
            switch (signal) {
                case Broadcast.TVService.Types.SignalType.SIGNAL_ANTENNATYPE_CHANGED:
                case Broadcast.TVService.Types.SignalType.SIGNAL_SOURCE_CHANGE_COMPLETED:
                    FSLogger.DebugC("Reset TvMode cahce : %s1", FSLogger.GetEnumName(signal));

                    // Cleared first, so a getter that arrives before the background refresh
                    // fetches a fresh mode itself instead of returning the old one.
                    lock (tvModeLock) {
                        tvModeCache = null;
                    }

                    // A separate background thread lets the signal callback return without waiting
                    // for the service calls.
                    Thread thread = new Thread(() => {
                        FSThread.SetName("UpdateTvMode");

                        UpdateTvMode();
                    });
                    thread.IsBackground = true;
                    thread.Start();
                    break;
            }
        }

        private void UpdateLivetvTvMode(Broadcast.TVService.Types.TvMode tvsTvMode)
        {
            try {
                if (tvsTvMode == null) {
                    FSLogger.ErrorC("tvsTvMode is null");
                    return;
                }

                // A TVKey mode never becomes the live TV mode; the previous value is kept.
                if (Singleton<TVKeyManager>.GetInstance().IsTVKeyTvMode(tvsTvMode)) {
                    FSLogger.InfoC("Do not update livetv tvmode. It is tvkey tvmode (%s1, %s2)", FSLogger.GetEnumName(tvsTvMode.antennaMode), FSLogger.GetEnumName(tvsTvMode.serviceMode));
                    return;
                }

                // Both stay 0 if the call times out or fails before assigning them, and a count of
                // 0 means no update.
                int ret = 0;
                int count = 0;

                bool rtCall = FSTimeoutCall.Run<object>((o) => {
                    using (Broadcast.TVService.API.Interface.IServiceNavigation navigation = Broadcast.TVService.TVServiceAPI.Instance().CreateServiceNavigation(Broadcast.TVService.Types.Profile.MODE_NORMAL)) {
                        List<int> antennaTypes = new List<int>();
                        // AIR adds both air antenna types, CABLE adds both cable types and IP adds
                        // one; any other mode leaves the list empty.
                        switch (tvsTvMode.antennaMode) {
                            case Broadcast.TVService.Types.AntennaMode.AIR:
                                antennaTypes.Add((int)Broadcast.TVService.Types.AntennaType.ANTENNA_A_AIR);
                                antennaTypes.Add((int)Broadcast.TVService.Types.AntennaType.ANTENNA_B_AIR);
                                break;
                            case Broadcast.TVService.Types.AntennaMode.CABLE:
                                antennaTypes.Add((int)Broadcast.TVService.Types.AntennaType.ANTENNA_A_CABLE);
                                antennaTypes.Add((int)Broadcast.TVService.Types.AntennaType.ANTENNA_B_CABLE);
                                break;
                            case Broadcast.TVService.Types.AntennaMode.IP:
                                antennaTypes.Add((int)Broadcast.TVService.Types.AntennaType.ANTENNA_IP);
                                break;
                            default:
                                break;
                        }

                        var criteria = new Broadcast.TVService.Types.CriteriaHelper();
                        criteria.WhereIn(1, antennaTypes);
                        criteria.WhereNot(1, (int)Broadcast.TVService.Types.ServiceType.SERVICE_TYPE_RADIO);
                        criteria.Fetch(12);

                        using (var checkTime = new CheckTime("GetNavigationCriteria")) {
                            Broadcast.TVService.Types.NavigationModeHelper.GetNavigationCriteria(Broadcast.TVService.Types.NavigationMode.NAVI_MODE_DIGITAL, ref criteria, Broadcast.TVService.Types.NavigationSortMode.NAVI_SORT_DEFAULT);
                        }

                        var mode = new Broadcast.TVService.Types.TvMode();
                        mode.antennaMode = tvsTvMode.antennaMode;
                        mode.serviceMode = tvsTvMode.serviceMode;

                        using (var checkTime = new CheckTime("IServiceNavigation::GetServiceCount with tvMode")) {
                            ret = navigation.GetServiceCount(criteria, ref count, mode, Broadcast.TVService.Types.ServiceListType.SERVICELIST_TV);
                        }
                    }

                    FSLogger.InfoC("[AntennaMode %s1, ServieMode %s2] Count %d1", FSLogger.GetEnumName(tvsTvMode.antennaMode), FSLogger.GetEnumName(tvsTvMode.serviceMode), count);
                }, null, 5000, "UpdateLivetvTvMode");

                // Only logs. Whether the mode is stored depends on count alone.
                if (ret == -1 || !rtCall) {
                    FSLogger.ErrorC("Failed GetServiceCount : %d1", ret);
                }

                // For example, a CABLE mode with a count of 5 becomes the live TV mode and is
                // saved.
                if (count != 0) {
                    lock (tvModeLock) {
                        // Stores the reference itself; the getters hand out copies.
                        livetvTvModeCache = tvsTvMode;
                        FSLogger.ErrorC("Update livetvTvMode : [%s1, %s2]", FSLogger.GetEnumName(livetvTvModeCache.antennaMode), FSLogger.GetEnumName(livetvTvModeCache.serviceMode));
                    }

                    // Saving runs as a parallel task, so this method and its caller do not wait on
                    // file I/O.
                    FSParallelThread.Task((o) => {
                        try {
                            using (var checkTime = new CheckTime("Save TV Mode Cache")) {
                                SaveCache();
                            }
                        }
                        catch (Exception e) {
                            FSLogger.Exception(e);
                        }

                        return null;
                    }, null, false, 5000);
                }
            }
            catch (Exception e) {
                FSLogger.Error(e);
            }
        }

        private void LoadCache()
        {
            try {
                lock (cacheLock) {
                    // Takes cacheLock and then tvModeLock, the same order as SaveCache.
                    using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + LIVETV_TVMODE_CACHE)) {
                        lock (tvModeLock) {
                            // The first line is read as the antenna mode and the second as the
                            // service mode, both parsed with the invariant culture.
                            livetvTvModeCache = new Broadcast.TVService.Types.TvMode((Broadcast.TVService.Types.AntennaMode)int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture), (Broadcast.TVService.Types.ServiceMode)int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
            catch (Exception e) {
                // A missing file, a short file (a null line makes int.Parse throw) or unparsable
                // text leaves the live TV mode null, so GetLivetvTvMode falls back to the current
                // mode.
                FSLogger.Error(e);
                lock (tvModeLock) {
                    livetvTvModeCache = null;
                }
            }
        }

        private void SaveCache()
        {
            try {
                lock (cacheLock) {
                    using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + LIVETV_TVMODE_CACHE)) {
                        lock (tvModeLock) {
                            // Values are written as plain integers, one per line, in the order
                            // LoadCache reads them back. A null live TV mode throws here and lands
                            // in the catch.
                            writer.WriteLine(((int)livetvTvModeCache.antennaMode).ToString());
                            writer.WriteLine(((int)livetvTvModeCache.serviceMode).ToString());
                        }
                    }
                }
            }
            catch (Exception e) {
                // Failures are only logged; the in-memory live TV mode is unaffected.
                FSLogger.ErrorC("Can't save livetv tvmode cache. Exception %s1", e.Message);
            }
        }
    }
}
